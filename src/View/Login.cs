using System.Windows;

namespace Manager.View
{
    /// <summary>
    /// The sign-in dialog. No sign-in service exists in this program, so it is a stand-in: it asks for
    /// a login and a password, refuses an empty field and closes on OK.
    /// </summary>
    public partial class Login
    {
        public Login()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(LoginBox.Text) || string.IsNullOrEmpty(PasswordBox.Password))
            {
                MessageBox.Show("Введите логин и пароль.", "Вход", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            DialogResult = true;
        }
    }
}
