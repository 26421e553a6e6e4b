/*
 * Edits a SoftPhone's password, registers it again on save and shows whether it is registered.
 */
using System.Windows;

namespace Manager.View
{
    /// <summary>
    /// Interaction logic for SoftPhoneProperty.xaml
    /// </summary>
    public partial class SoftPhoneProperty
    {
        private readonly SoftPhone.SoftPhone _phone;

        public SoftPhoneProperty(SoftPhone.SoftPhone phone)
        {
            InitializeComponent();
            _phone = phone;
            DataContext = phone;
            // WPF does not let PasswordBox.Password be bound, so it is filled here by hand; a null
            // password shows as empty.
            PasswordBox.Password = phone.Password ?? "";
            ShowState();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            _phone.Password = PasswordBox.Password;
            _phone.Register();
            // The label is refreshed right after Register so it shows the new result.
            ShowState();
        }

        private void ShowState()
        {
            StateLabel.Content = _phone.IsRegistered ? "Телефон зарегистрирован" : "Телефон не зарегистрирован";
        }
    }
}
