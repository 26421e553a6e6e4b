/*
 * View model of the main window, with one list per table tab and all data drawn from a single
 * DataSource. Every load or search replaces a whole list through SetField, which raises
 * PropertyChanged so bindings refresh. The user and carrier (ATP) pages first clamp their page
 * index to the current row count, then fetch that page. Dialogs opened from a row reload their
 * table only when they return true. CheckUpdate and CloseAll work as a pair: the updater's result
 * sets two flags, and CloseAll, called at shutdown, starts PowerShell to unpack the update over
 * the program folder once this process has exited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using HttpRequester;
using Manager.Annotations;
using Manager.Model;
using Manager.Model.SqlTables;
using Manager.View;
using MySqlRequester;

namespace Manager.VewModel
{
    public class Main : INotifyPropertyChanged
    {
        /// <summary>
        /// The same DataSource instance is handed to the AtpWindow, AccreditationWindow and
        /// UserWindow dialogs opened from here.
        /// </summary>
        private readonly DataSource _dataSource;
        /// <summary>
        /// Holds every row of the last GetCheck. CheckTableData is only a filtered view of it, so
        /// switching between waiting and other rows needs no new query.
        /// </summary>
        private List<TableModel> _checkList = new List<TableModel>();
        private List<TableModel> _tasksTableData = new List<TableModel>();
        private List<TableModel> _eventsTableData = new List<TableModel>();
        private List<TableModel> _trucksTableData = new List<TableModel>();
        private List<TableModel> _requestsTableData = new List<TableModel>();
        private List<TableModel> _atpTableData = new List<TableModel>();
        private List<TableModel> _checkTableData = new List<TableModel>();
        private List<TableModel> _accTableData = new List<TableModel>();
        private List<TableModel> _usersTableData = new List<TableModel>();
        private List<TableModel> _tripsTableData = new List<TableModel>();
        /// <summary>
        /// Rows per page. The setters raise them to at least 1, which keeps the division in
        /// StepWithin from ever dividing by zero.
        /// </summary>
        private int _pageStepSize = 20;
        private int _pageAtpStepSize = 20;
        private bool _checkWait;
        /// <summary>
        /// _installUpdate and _restartAfterUpdate are set by the CheckUpdate callback and read by
        /// CloseAll.
        /// </summary>
        private bool _installUpdate;
        private bool _restartAfterUpdate;

        public Main()
        {
            _dataSource = new DataSource();
        }

        public event EventHandler CloseApp;

        public event EventHandler<TrackInfo> TrackLoaded;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each table is replaced by assigning a new list, never changed in place. Only the setter
        /// raises PropertyChanged, with the property name filled in by CallerMemberName.
        /// </summary>
        public List<TableModel> TasksTableData { get => _tasksTableData; set => SetField(ref _tasksTableData, value); }

        public List<TableModel> EventsTableData { get => _eventsTableData; set => SetField(ref _eventsTableData, value); }

        public List<TableModel> TrucksTableData { get => _trucksTableData; set => SetField(ref _trucksTableData, value); }

        public List<TableModel> RequestsTableData { get => _requestsTableData; set => SetField(ref _requestsTableData, value); }

        public List<TableModel> AtpTableData { get => _atpTableData; set => SetField(ref _atpTableData, value); }

        public List<TableModel> CheckTableData { get => _checkTableData; set => SetField(ref _checkTableData, value); }

        public List<TableModel> AccTableData { get => _accTableData; set => SetField(ref _accTableData, value); }

        public List<TableModel> UsersTableData { get => _usersTableData; set => SetField(ref _usersTableData, value); }

        public List<TableModel> TripsTableData { get => _tripsTableData; set => SetField(ref _tripsTableData, value); }

        /// <summary>
        /// Zero-based page indexes, not row offsets. They raise no PropertyChanged, and any
        /// out-of-range value is clamped on the next load.
        /// </summary>
        public int CurrentStep { get; set; }

        public int CurrentStepAtp { get; set; }

        /// <summary>
        /// A value of 0 or below is stored as 1.
        /// </summary>
        public int PageStepSize { get => _pageStepSize; set => SetField(ref _pageStepSize, Math.Max(1, value)); }

        public int PageAtpStepSize { get => _pageAtpStepSize; set => SetField(ref _pageAtpStepSize, Math.Max(1, value)); }

        public bool SearchInDel { get; set; }

        public void LoadTasks()
        {
            TasksTableData = _dataSource.GetTasks();
        }

        public void LoadEvents()
        {
            EventsTableData = _dataSource.GetEvents();
        }

        public void LoadTrucks()
        {
            TrucksTableData = _dataSource.GetTrucks();
        }

        public async Task LoadRequests()
        {
            RequestsTableData = await _dataSource.GetActualRequests();
        }

        public async Task LoadAtp()
        {
            // The count is awaited before the page, so the index is valid when GetAtps runs. For
            // example, 30 carriers at 20 per page with CurrentStepAtp 4 gives page 1.
            CurrentStepAtp = StepWithin(CurrentStepAtp, PageAtpStepSize, await _dataSource.GetAllAtpCount());
            AtpTableData = await _dataSource.GetAtps(CurrentStepAtp, PageAtpStepSize);
        }

        public async Task LoadCheck(bool wait)
        {
            _checkList = await _dataSource.GetCheck();
            // Reuses CheckShowMode, so the new rows are filtered by the same wait flag that is
            // stored for later reloads.
            CheckShowMode(wait);
        }

        public void CheckShowMode(bool wait)
        {
            _checkWait = wait;
            // Keeps only rows whose IsWait equals the requested mode.
            CheckTableData = _checkList.Where(x => x.IsWait == wait).ToList();
        }

        public async Task LoadUsersTable()
        {
            CurrentStep = StepWithin(CurrentStep, PageStepSize, await _dataSource.GetAllUsersCount());
            UsersTableData = await _dataSource.GetUsers(CurrentStep, PageStepSize);
        }

        public async Task SelectTrips()
        {
            TripsTableData = await _dataSource.LoadTrips(1);
        }

        public void LoadRequestsCount()
        {
            Tools.BalloonNotify("Активных заявок: " + _dataSource.GetActivRequestCount());
        }

        /// <summary>
        /// As an async void method it gives the caller nothing to await. The balloon appears
        /// whenever the count arrives.
        /// </summary>
        public async void LoadCheckCount()
        {
            Tools.BalloonNotify("Ожидают проверки: " + await _dataSource.GetActivCheckCount());
        }

        public async Task Search(SearchConditions search)
        {
            // The tab number chooses the search. Any tab not listed leaves every table unchanged.
            switch (search.Tab)
            {
                case 2:
                    var request = new TrackRequest { Device = search.Text, BeginDate = search.Date };
                    // The track is loaded on a thread-pool thread. A null result raises no
                    // TrackLoaded.
                    var track = await Task.Run(() => TrackRepository.Load(request));
                    if (track != null)
                        TrackLoaded?.Invoke(this, track);
                    break;
                case 4:
                    AtpTableData = await _dataSource.AtpSearch(search);
                    break;
                case 5:
                    CheckTableData = await _dataSource.AccSearch(search);
                    break;
                case 6:
                    AccTableData = await _dataSource.AccSearch(search);
                    break;
                case 7:
                    UsersTableData = await _dataSource.UserSearch(search);
                    break;
            }
        }

        public async Task DeleteSelectedUsers()
        {
            // Index holds the user id of each checked row. With no row checked, nothing is deleted
            // or reloaded.
            var users = UsersTableData.Where(x => x.IsChecked).Select(x => x.Index).ToList();
            if (users.Count == 0)
                return;

            // The drivers, trucks and trailers linked to the users are deleted before the users,
            // in this order. The reload then clamps the page: with 41 users, 20 per page on page
            // 2, deleting one leaves 40, and (40 - 1) / 20 moves the view to page 1.
            await _dataSource.DeleteUsersDrivers(await _dataSource.GetDriverForUser(users));
            await _dataSource.DeleteUsersTrucks(await _dataSource.GetTruckForUser(users));
            await _dataSource.DeleteUsersTrailers(await _dataSource.GetTrailerForUser(users));
            await _dataSource.DeleteUsers(users);
            await LoadUsersTable();
        }

        public void ShowTask(TableModel row)
        {
            ShowRow(row, "Задача");
        }

        public void ShowEvent(TableModel row)
        {
            ShowRow(row, "Событие");
        }

        public void ShowTruck(TableModel row)
        {
            ShowRow(row, "Зерно");
        }

        public void ShowRequest(TableModel row)
        {
            new RequestWindow(row.Index).Show();
        }

        public void ShowAtp(TableModel row)
        {
            new AtpWindow(_dataSource, row.Index).Show();
        }

        public async void ShowCheck(TableModel row)
        {
            // Takes the first space-separated word of Column3 as the plate. A null Column3 gives a
            // null plate.
            var plate = row.Column3?.Split(' ')[0];
            ISqlTable item = null;
            byte[] photo = null;
            // Column2 names the kind of record. Any other value leaves item null, so no dialog
            // opens.
            switch (row.Column2)
            {
                case "Водитель":
                    item = await _dataSource.GetDriver(row.Index);
                    photo = (await _dataSource.GetUserPhoto(row.Index))?.Content;
                    break;
                case "Автомобиль":
                    item = await _dataSource.GetTruck(plate);
                    break;
                case "Прицеп":
                    item = await _dataSource.GetTrailer(plate);
                    break;
            }

            // Tables are refreshed only when the accreditation dialog returns true.
            if (item == null || new AccreditationWindow(_dataSource, item, photo).ShowDialog() != true)
                return;

            // Reloads in the mode last chosen, then shows the new count of waiting checks.
            await LoadCheck(_checkWait);
            LoadCheckCount();
        }

        public async void OpenUser(int id)
        {
            var user = await _dataSource.GetUserById(id);
            if (user != null)
                ShowUser(user);
        }

        public void CreateNewUser()
        {
            // A new, unsaved User. After a successful save the dialog returns true and the users
            // page reloads.
            ShowUser(new User());
        }

        public async void ShowDocWindow()
        {
            try
            {
                // The address comes from the DocumentsServer app setting. The request runs off the
                // UI thread, and any exception, including a missing setting, ends in the error box
                // instead of the window.
                var url = ConfigurationManager.AppSettings["DocumentsServer"];
                var documents = await Task.Run(() => HttpJson.Get<List<DiadocTable>>(url));
                new DocWindow(documents).Show();
            }
            catch (Exception e)
            {
                MessageBox.Show("Не удалось получить список документов:\n" + e.Message, "Ошибка",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void CheckUpdate(bool showMessage)
        {
            var updater = new Updater();
            // Result 0 means no newer version, reported only when showMessage is true. Results 1
            // and 2 mark an update to install at shutdown. Result 1 also asks for a restart and
            // closes the app at once. Any other value changes nothing.
            updater.EndLoad += (sender, result) =>
            {
                if (result == 0 && showMessage)
                    MessageBox.Show("Установлена последняя версия программы.", "Обновление");
                if (result != 1 && result != 2)
                    return;

                _installUpdate = true;
                _restartAfterUpdate = result == 1;
                if (result == 1)
                    CloseApp?.Invoke(this, EventArgs.Empty);
            };
            updater.CheckNewVersion();
        }

        public void CloseAll()
        {
            // Does nothing unless CheckUpdate recorded an update.
            if (!_installUpdate)
                return;

            var folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
            // Makes a PowerShell single-quoted literal by doubling embedded quotes, so a path with
            // O'Neil in it becomes 'O''Neil'.
            static string Quoted(string path) => $"'{path.Replace("'", "''")}'";
            // Wait-Process holds the script until this process exits, so the program's files can
            // be overwritten. SilentlyContinue lets it go on if the process is already gone.
            // master.zip is resolved against the current directory, not against the folder.
            var script = $"Wait-Process -Id {Environment.ProcessId} -ErrorAction SilentlyContinue; " +
                         $"Expand-Archive -Force {Quoted(Path.GetFullPath("master.zip"))} {Quoted(folder)}";
            // The restart command is appended only for updater result 1.
            if (_restartAfterUpdate)
                script += $"; Start-Process {Quoted(Environment.ProcessPath)}";
            Process.Start(new ProcessStartInfo("powershell", $"-NoProfile -Command \"{script}\"") { CreateNoWindow = true });
        }

        private void ShowUser(User user)
        {
            // The reload's task is not awaited, so the dialog's caller returns before the users
            // page is refreshed.
            if (new UserWindow(_dataSource, user).ShowDialog() == true)
                LoadUsersTable();
        }

        private static void ShowRow(TableModel row, string title)
        {
            // Columns for which IsNullOrEmpty is true are left out, and the rest are shown one per
            // line.
            var columns = new[] { row.Column1, row.Column2, row.Column3, row.Column4 };
            MessageBox.Show(string.Join("\n", columns.Where(c => !c.IsNullOrEmpty())), title);
        }

        private static int StepWithin(int step, int size, int count)
        {
            // The highest page index is (count - 1) / size. For example, 45 rows at 20 per page
            // allows 0..2, so a step of 5 becomes 2. With 0 rows, -1 / 20 truncates to 0, and with
            // size 1 the result -1 is raised to 0.
            return Math.Max(0, Math.Min(step, (count - 1) / size));
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Assigns and notifies on every call, even when the new value equals the old one.
        /// </summary>
        private void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
