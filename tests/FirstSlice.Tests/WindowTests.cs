/*
 * Runs headless Avalonia UI tests of the main window and its user and role dialogs against the
 * real database. Each test seeds its own rows through a separate context, opens a MainWindow, then
 * drives buttons and grid double-taps by raising routed events and flushing the UI dispatcher
 * after each one. Results are checked twice: by querying the database through a fresh context, and
 * in the rows the window's grids show. Dialogs are found as the main window's owned windows, and a
 * dialog counts as closed once it is no longer visible.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using FirstSlice.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(FirstSlice.Tests.TestApp))]

namespace FirstSlice.Tests;

public class TestApp
{
    /// <summary>
    /// The assembly attribute points the test runner here; UseHeadless runs the real App, XAML
    /// included, without a display.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

public class WindowTests
{
    private static (Role role, User user) Seed()
    {
        // Uses a context of its own that is disposed on return, so the returned entities are
        // detached but keep their generated Id values.
        using var db = new FirstSliceContext();
        // The GUID suffix keeps names unique in a database that keeps rows between runs, so the
        // later Single lookups by name match only this test's rows.
        var role = new Role { Name = "Роль " + Guid.NewGuid() };
        var user = new User { Fullname = "ФИО " + Guid.NewGuid(), Birthday = "01.02.1990",
            Phonenumber = "+7 900 000-00-00", Address = "Москва", FkRole = role };
        // Adding the user also inserts the role it references, and SaveChanges fills in both Ids
        // and the user's FkRoleId.
        db.Add(user);
        db.SaveChanges();
        return (role, user);
    }

    private static MainWindow Open()
    {
        var window = new MainWindow();
        window.Show();
        return window;
    }

    private static void Click(Window window, string name)
    {
        // Raises the Click routed event directly, so the handler runs without pointer input or
        // layout; a wrong name makes FindControl return null and the call throw.
        window.FindControl<Button>(name).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // Runs the queued UI work so that the click's effects, such as an opened dialog or a
        // refreshed grid, exist before the asserts.
        Dispatcher.UIThread.RunJobs();
    }

    private static List<T> Rows<T>(Window window, string name) =>
        ((IEnumerable<T>)window.FindControl<DataGrid>(name).ItemsSource).ToList();

    private static T DoubleTap<T>(Window window, string name, object row) where T : Window
    {
        var grid = window.FindControl<DataGrid>(name);
        grid.SelectedItem = row;
        // The double-tap carries no pointer data; the window is expected to act on the grid's
        // SelectedItem.
        grid.RaiseEvent(new TappedEventArgs(InputElement.DoubleTappedEvent, null));
        Dispatcher.UIThread.RunJobs();
        // Returns null when no dialog opened; SingleOrDefault throws if more than one owned window
        // exists.
        return (T)window.OwnedWindows.SingleOrDefault();
    }

    [AvaloniaFact]
    public void StartShowsUsersWithRolesAndRoles()
    {
        var (role, user) = Seed();

        var window = Open();

        Assert.Equal(role.Name, Rows<User>(window, "UserTable").Single(u => u.Id == user.Id).FkRole.Name);
        Assert.Contains(Rows<Role>(window, "RoleTable"), r => r.Name == role.Name);
    }

    [AvaloniaFact]
    public void AddUserSavesOnlyWhenFilled()
    {
        var (role, _) = Seed();
        var window = Open();
        Click(window, "AddUser");
        var dialog = (UserWindow)window.OwnedWindows.Single();
        var fullname = "ФИО " + Guid.NewGuid();
        dialog.FindControl<TextBox>("TextFullName").Text = fullname;
        dialog.FindControl<TextBox>("TextBirthday").Text = "03.04.1985";
        dialog.FindControl<TextBox>("TextAddress").Text = "Казань";
        var combo = dialog.FindControl<ComboBox>("ComboRole");
        // The selected item must come from the combo's own items, matched by Id, because the
        // seeded role object belongs to another context.
        combo.SelectedItem = ((IEnumerable<Role>)combo.ItemsSource).Single(r => r.Id == role.Id);

        Click(dialog, "SaveUser");
        // Count and Any queries hit the database each time, so this context created early still
        // sees later saves.
        using var db = new FirstSliceContext();
        // The phone number is still empty here, so the save must be refused and the dialog must
        // stay open.
        Assert.True(dialog.IsVisible);
        Assert.False(db.Users.Any(u => u.Fullname == fullname));

        dialog.FindControl<TextBox>("TextPhoneNumber").Text = "+7 911 111-11-11";
        Click(dialog, "SaveUser");

        Assert.False(dialog.IsVisible);
        Assert.Equal(role.Id, db.Users.Single(u => u.Fullname == fullname).FkRoleId);
        Assert.Equal(role.Name, Rows<User>(window, "UserTable").Single(u => u.Fullname == fullname).FkRole.Name);
    }

    [AvaloniaFact]
    public void DoubleTapEditsUser()
    {
        var (role, user) = Seed();
        var window = Open();
        var row = Rows<User>(window, "UserTable").Single(u => u.Id == user.Id);
        // With no row selected, a double-tap must open no dialog.
        Assert.Null(DoubleTap<UserWindow>(window, "UserTable", null));

        var dialog = DoubleTap<UserWindow>(window, "UserTable", row);
        Assert.Equal(user.Fullname, dialog.FindControl<TextBox>("TextFullName").Text);
        // Checks for the same instance, not just an equal role: the preselected item is the very
        // object the grid row references.
        Assert.Same(row.FkRole, dialog.FindControl<ComboBox>("ComboRole").SelectedItem);
        dialog.FindControl<TextBox>("TextAddress").Text = "Самара";
        Click(dialog, "SaveUser");

        using var db = new FirstSliceContext();
        Assert.Equal("Самара", db.Users.Single(u => u.Id == user.Id).Address);
        Assert.Equal("Самара", Rows<User>(window, "UserTable").Single(u => u.Id == user.Id).Address);
    }

    [AvaloniaFact]
    public void DeleteUserRemovesOnlySelected()
    {
        var (_, user) = Seed();
        var window = Open();
        var grid = window.FindControl<DataGrid>("UserTable");
        using var db = new FirstSliceContext();
        // The count is taken before a delete with nothing selected, which must leave it unchanged.
        var count = db.Users.Count();

        Click(window, "DeleteUser");
        Assert.Equal(count, db.Users.Count());

        grid.SelectedItem = Rows<User>(window, "UserTable").Single(u => u.Id == user.Id);
        Click(window, "DeleteUser");

        Assert.False(db.Users.Any(u => u.Id == user.Id));
        Assert.DoesNotContain(Rows<User>(window, "UserTable"), u => u.Id == user.Id);
    }

    [AvaloniaFact]
    public void AddRoleSavesOnlyWithName()
    {
        var window = Open();
        Click(window, "AddRole");
        var dialog = (RoleWindow)window.OwnedWindows.Single();
        using var db = new FirstSliceContext();
        var count = db.Roles.Count();

        dialog.FindControl<TextBox>("TextName").Text = " ";
        Click(dialog, "SaveRole");
        Assert.True(dialog.IsVisible);
        Assert.Equal(count, db.Roles.Count());

        var name = "Роль " + Guid.NewGuid();
        dialog.FindControl<TextBox>("TextName").Text = name;
        Click(dialog, "SaveRole");

        Assert.False(dialog.IsVisible);
        Assert.True(db.Roles.Any(r => r.Name == name));
        Assert.Contains(Rows<Role>(window, "RoleTable"), r => r.Name == name);
        // A UserWindow built after the save, never shown, must already list the new role.
        var combo = new UserWindow().FindControl<ComboBox>("ComboRole");
        Assert.Contains((IEnumerable<Role>)combo.ItemsSource, r => r.Name == name);
    }

    [AvaloniaFact]
    public void DoubleTapEditsRole()
    {
        var (role, _) = Seed();
        var window = Open();
        var row = Rows<Role>(window, "RoleTable").Single(r => r.Id == role.Id);
        Assert.Null(DoubleTap<RoleWindow>(window, "RoleTable", null));

        var dialog = DoubleTap<RoleWindow>(window, "RoleTable", row);
        Assert.Equal(role.Name, dialog.FindControl<TextBox>("TextName").Text);
        var name = "Роль " + Guid.NewGuid();
        dialog.FindControl<TextBox>("TextName").Text = name;
        Click(dialog, "SaveRole");

        using var db = new FirstSliceContext();
        Assert.Equal(name, db.Roles.Single(r => r.Id == role.Id).Name);
        Assert.Equal(name, Rows<Role>(window, "RoleTable").Single(r => r.Id == role.Id).Name);
    }

    [AvaloniaFact]
    public void DeleteRoleHeldByUserLeavesUserWithoutRole()
    {
        var (role, user) = Seed();
        var window = Open();
        using var db = new FirstSliceContext();
        var count = db.Roles.Count();

        Click(window, "DeleteRole");
        Assert.Equal(count, db.Roles.Count());

        window.FindControl<DataGrid>("RoleTable").SelectedItem =
            Rows<Role>(window, "RoleTable").Single(r => r.Id == role.Id);
        Click(window, "DeleteRole");

        Assert.False(db.Roles.Any(r => r.Id == role.Id));
        // The user must survive the role's deletion with its role key cleared.
        Assert.Null(db.Users.Single(u => u.Id == user.Id).FkRoleId);
        Assert.DoesNotContain(Rows<Role>(window, "RoleTable"), r => r.Id == role.Id);
    }
}
