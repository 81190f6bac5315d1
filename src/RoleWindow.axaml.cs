using Avalonia.Controls;
using Avalonia.Interactivity;
using FirstSlice.Models;

namespace FirstSlice;

public partial class RoleWindow : Window
{
    /// <summary>
    /// Null means the window creates a new role; otherwise it edits this one.
    /// </summary>
    private Role role_ = null;

    public RoleWindow()
    {
        InitializeComponent();
    }

    public RoleWindow(Role role)
    {
        InitializeComponent();

        role_ = role;

        TextName.Text = role_.Name;
    }

    private void OnSaveRoleClick(object sender, RoutedEventArgs e)
    {
        // If the name is blank or whitespace, nothing is saved and the window stays open.
        if (string.IsNullOrWhiteSpace(TextName.Text) == true)
        {
        }

        else if (role_ != null)
        {
            role_.Name = TextName.Text;

            Helper.GetContext().Update(role_);
            Helper.GetContext().SaveChanges();
            Close();
        }

        else
        {
            var role = new Role();

            role.Name = TextName.Text;

            Helper.GetContext().Add(role);
            Helper.GetContext().SaveChanges();
            Close();
        }
    }
}
