/*
 * Edits a User bound as DataContext through the DataSource it is given. On load it fills the
 * company list and selects the user's company by name. On save it looks the selected name up
 * again, copies the company's id to the user and saves. Success closes with DialogResult true, and
 * a failure shows the error and keeps the window open.
 */
using System;
using System.Windows;
using Manager.Model;
using Manager.Model.SqlTables;

namespace Manager.View
{
    /// <summary>
    /// Opens or creates a user: full name, login, e-mail and the company chosen by name.
    /// </summary>
    public partial class UserWindow
    {
        private readonly DataSource _dataSource;
        private readonly User _user;

        public UserWindow(DataSource dataSource, User user)
        {
            InitializeComponent();
            _dataSource = dataSource;
            _user = user;
            DataContext = user;
        }

        private async void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CompanyBox.ItemsSource = await _dataSource.GetAllCompanies();
            // The selection is a company name string, and SaveClick reads it back as a string. A
            // company that is not found leaves nothing selected.
            CompanyBox.SelectedItem = (await _dataSource.GetCompanyClient(_user.CompanyId))?.Name;
        }

        private async void SaveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var company = await _dataSource.GetCompany(CompanyBox.SelectedItem as string);
                // When no company matches the selection, the user keeps its previous CompanyId.
                if (company != null)
                    _user.CompanyId = company.Id;
                await _dataSource.Save(_user);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось сохранить пользователя:\n" + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                // DialogResult stays unset here, so the caller does not reload after a failed
                // save.
                return;
            }
            DialogResult = true;
        }
    }
}
