/*
 * Edits an existing User or creates a new one, depending on which constructor opened the window.
 * The editing constructor fills the fields from the user and keeps it in user_. On save, the
 * inputs are checked, copied onto the user, passed to Update or Add, saved, and the window closes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using FirstSlice.Models;
using System.Linq;

namespace FirstSlice;

public partial class UserWindow : Window
{
    /// <summary>
    /// Null means saving creates a new user; otherwise saving edits this one.
    /// </summary>
    private User user_ = null;

    public UserWindow()
    {
        InitializeComponent();

        ComboRole.ItemsSource = Helper.GetContext().Roles.ToList();
    }

    public UserWindow(User user)
    {
        InitializeComponent();

        user_ = user;

        TextFullName.Text = user_.Fullname;
        TextBirthday.Text = user_.Birthday;
        TextAddress.Text = user_.Address;
        TextPhoneNumber.Text = user_.Phonenumber;
        ComboRole.ItemsSource = Helper.GetContext().Roles.ToList();
        ComboRole.SelectedItem = user_.FkRole;
    }

    private void OnSaveUserClick(object sender, RoutedEventArgs e)
    {
        // If any text field is blank or whitespace, or no role is chosen, nothing is saved and the
        // window stays open.
        if (string.IsNullOrWhiteSpace(TextFullName.Text) == true ||
            string.IsNullOrWhiteSpace(TextAddress.Text) == true ||
            string.IsNullOrWhiteSpace(TextBirthday.Text) == true ||
            string.IsNullOrWhiteSpace(TextPhoneNumber.Text) == true ||
            ComboRole.SelectedItem == null)
        {
            //кнопка не должна нажиматься
        }

        else if (user_ != null)
        {

            var role = ComboRole.SelectedItem as Role;

            user_.Fullname = TextFullName.Text;
            user_.Address = TextAddress.Text;
            user_.Birthday = TextBirthday.Text;
            user_.Phonenumber = TextPhoneNumber.Text;
            user_.FkRole = role;
            // Both the role and its key id come from the chosen role.
            user_.FkRoleId = role.Id;

            Helper.GetContext().Update(user_);
            Helper.GetContext().SaveChanges();
            Close();
        }

        else
        {
            var user = new User();
            var role = ComboRole.SelectedItem as Role;

            user.Fullname = TextFullName.Text;
            user.Address = TextAddress.Text;
            user.Birthday = TextBirthday.Text;
            user.Phonenumber = TextPhoneNumber.Text;
            user.FkRole = role;
            user.FkRoleId = role.Id;

            Helper.GetContext().Add(user);
            Helper.GetContext().SaveChanges();
            Close();

        }
    }

}
