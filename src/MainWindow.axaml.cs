/*
 * Shows roles and users from the database in two grids and lets the user add, edit and delete
 * them. Adding, or double-tapping a row, opens a modal RoleWindow or UserWindow, and the grid is
 * queried again once the dialog closes so any edits appear. Deleting takes the grid's selected
 * entity, removes it through Helper.GetContext() and saves. Each refresh builds a new list and
 * replaces ItemsSource.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using FirstSlice.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.WebRequestMethods;


namespace FirstSlice
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            RoleTable.ItemsSource = Helper.GetContext().Roles.ToList();
            // Include loads each user's FkRole together with the user, so columns bound through
            // that navigation have data.
            UserTable.ItemsSource = Helper.GetContext().Users
                .Include(x => x.FkRole)
                .ToList();
        }

        private async void OnAddUserClick(object sender, RoutedEventArgs e)
        {
            UserWindow userWindow = new UserWindow();

            // Awaiting ShowDialog holds back the reload below until the dialog has closed.
            await userWindow.ShowDialog(this);
            UserTable.ItemsSource = Helper.GetContext().Users
                .Include(x => x.FkRole)
                .ToList();
        }

        private void OnDeleteUserClick(object sender, RoutedEventArgs e)
        {
            var selectedUser = UserTable.SelectedItem as User;
            if (selectedUser == null)
                return;
            // Remove and SaveChanges each call GetContext, so the deletion is written only if both
            // calls return the same context, one that tracks selectedUser.
            Helper.GetContext().Users.Remove(selectedUser);
            Helper.GetContext().SaveChanges();

            UserTable.ItemsSource = Helper.GetContext().Users
                .Include(x => x.FkRole)
                .ToList();
        }

        private async void OnUserTableDoubleTapped(object sender, RoutedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            User user = grid.SelectedItem as User;
            // A double-tap with no row selected, such as on the header, opens no dialog.
            if (user == null)
                return;
            UserWindow userWindow = new UserWindow(user);

            await userWindow.ShowDialog(this);

            UserTable.ItemsSource = Helper.GetContext().Users
                .Include(x => x.FkRole)
                .ToList();
        }

        private async void OnAddRoleClick(object sender, RoutedEventArgs e)
        {
            RoleWindow roleWindow = new RoleWindow();

            await roleWindow.ShowDialog(this);
            RoleTable.ItemsSource = Helper.GetContext().Roles.ToList();
        }

        private void OnDeleteRoleClick(object sender, RoutedEventArgs e)
        {
            var selectedRole = RoleTable.SelectedItem as Role;
            if (selectedRole == null)
                return;
            // As with users, the removal is saved only if these two GetContext calls return the
            // same context.
            Helper.GetContext().Roles.Remove(selectedRole);
            Helper.GetContext().SaveChanges();

            RoleTable.ItemsSource = Helper.GetContext().Roles.ToList();
        }

        private async void OnRoleTableDoubleTapped(object sender, RoutedEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            Role role = grid.SelectedItem as Role;
            if (role == null)
                return;
            RoleWindow roleWindow = new RoleWindow(role);

            await roleWindow.ShowDialog(this);
            // Like the user grid, the role grid is reloaded only after the dialog returns.
            RoleTable.ItemsSource = Helper.GetContext().Roles.ToList();
        }
    }
}
