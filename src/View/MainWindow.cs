/*
 * Code-behind for the main window that turns UI events into calls on a VewModel.Main instance,
 * which is also the window's DataContext. Map setup happens when the map control loads, and that
 * handler then triggers the first counts and task list. Track results come back through Main's
 * TrackLoaded event and are drawn on the map here. Several list selectors load their data only on
 * first use through per-list flags, while the tab-change handler reloads some tabs by index every
 * time. Search, paging of the users and Atp lists, and the login, phone-settings and update
 * dialogs are forwarded in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Manager.Model;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;

namespace Manager.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        private readonly VewModel.Main _main;
        /// <summary>
        /// One-shot flags: each Select handler loads its list the first time and ignores later
        /// clicks; nothing in this class resets them.
        /// </summary>
        private bool _isShowTasks;
        private bool _isShowEvents;
        private bool _isShowRequests;
        private bool _isShowAtp;
        private bool _isShowTrucks;

        public MainWindow()
        {
            InitializeComponent();
            _main = new VewModel.Main();
            // Close runs through Dispatcher.Invoke so it executes on the window's thread, whatever
            // thread raises CloseApp.
            _main.CloseApp += (b, c) => Dispatcher.Invoke(Close);
            _main.TrackLoaded += (b, track) => ShowTrack(track);
            DataContext = _main;
        }

        private void  MapViewLoaded(object sender, RoutedEventArgs e)
        {
            var maps = GMaps.Instance;
            // ServerAndCache lets GMap fetch tiles from the provider and also reuse cached tiles.
            maps.Mode = AccessMode.ServerAndCache;
            mapView.MapProvider = GMapProviders.GoogleMap;
            mapView.MinZoom = 2;
            mapView.MaxZoom = 17;
            mapView.Zoom = 10.0;
            mapView.MouseWheelZoomType = MouseWheelZoomType.MousePositionAndCenter;
            mapView.CanDragMap = true;
            mapView.DragButton = MouseButton.Left;
            mapView.Position = new PointLatLng(45.000000, 37.460000);
            // These first loads run only after the map control has loaded and been configured
            // above.
            _main.LoadRequestsCount();
            _main.LoadTasks();
            _main.LoadCheckCount();
        }

        /// <summary>
        /// Clears all markers, draws the track's locations as one route, adds a marker per stop,
        /// centres on the first point and shows the distance; route[0] requires at least one
        /// location, and null Stoppings is treated as no stops.
        /// </summary>
        private void ShowTrack(TrackInfo track)
        {
            mapView.Markers.Clear();
            var route = track.Locations.Select(l => new PointLatLng(l.Point.Latitude, l.Point.Longitude)).ToList();
            mapView.Markers.Add(new GMapRoute(route));
            foreach (var stop in track.Stoppings ?? new List<Stopping>())
                mapView.Markers.Add(new GMapMarker(new PointLatLng(stop.Position.Latitude, stop.Position.Longitude)));
            mapView.Position = route[0];
            InfoLabel.Content = $"Пройдено: {track.Distance} км";
        }

        private void SearchBoxLostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void SearchBoxKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Runs the search only on Enter; Date falls back to DisplayDate when no date is selected,
        /// and IsDeleted comes from Main rather than a control.
        /// </summary>
        private void SearchBoxKeyUp2(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            var searchConditions = new SearchConditions
            {
                Tab = MainTab.SelectedIndex,
                Text = SearchBox2.Text,
                State = StateBox.SelectedIndex,
                Date = DatePicker.SelectedDate ?? DatePicker.DisplayDate,
                Executor = ExecutorBox.SelectedIndex,
                Prioritet = PrioritetBox.SelectedIndex,
                IsDeleted = _main.SearchInDel
            };
            _main.Search(searchConditions);
        }

        private void WaterMaskPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            WaterMask.Content = "";
            SearchBox.Focus();
        }

        private void WaterMaskPreviewMouseUp2(object sender, MouseButtonEventArgs e)
        {
            WaterMask2.Content = "";
            SearchBox2.Focus();
        }

        /// <summary>
        /// Builds the same conditions as the Enter path; in both paths Text is read from
        /// SearchBox2.
        /// </summary>
        private void SearchButtonClick(object sender, RoutedEventArgs e)
        {
            var search = new SearchConditions
            {
                Tab = MainTab.SelectedIndex,
                Text = SearchBox2.Text,
                State = StateBox.SelectedIndex,
                Date = DatePicker.SelectedDate ?? DatePicker.DisplayDate,
                Executor = ExecutorBox.SelectedIndex,
                Prioritet = PrioritetBox.SelectedIndex,
                IsDeleted = _main.SearchInDel
            };
            _main.Search(search);
        }

        /// <summary>
        /// ShowDialog blocks until the login dialog closes; the window is then re-enabled and an
        /// update check runs with false, whereas the Update handler passes true.
        /// </summary>
        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            IsEnabled = false;
            var login = new Login();
            login.ShowDialog();
            this.IsEnabled = true;
            _main.CheckUpdate(false);
        }

        #region Страница задач

        private void SelectTasks(object sender, MouseButtonEventArgs e)
        {
            if (_isShowTasks) return;
            _isShowTasks = true;
            _main.LoadTasks();
        }

        private void SelectEvents(object sender, MouseButtonEventArgs e)
        {
            if (_isShowEvents) return;
            _isShowEvents = true;
            _main.LoadEvents();
        }
        private void SelectTrucks(object sender, MouseButtonEventArgs e)
        {
            if (_isShowTrucks) return;
            _isShowTrucks = true;
            _main.LoadTrucks();
        }

        private void SelectReqests(object sender, MouseButtonEventArgs e)
        {
            if (_isShowRequests) return;
            _isShowRequests = true;
            _main.LoadRequests();
        }

        private void SelectAtp(object sender, MouseButtonEventArgs e)
        {
            if (_isShowAtp) return;
            _isShowAtp = true;
            _main.LoadAtp();
        }

        /// <summary>
        /// The selected item is cast straight to TableModel, so the list must be bound to
        /// TableModel items.
        /// </summary>
        private void TaskClick(object sender, MouseButtonEventArgs e)
        {
            var task = (sender as ListBox)?.SelectedItem;
            if (task == null) return;
            _main.ShowTask((TableModel) task);
        }

        private void EventClick(object sender, MouseButtonEventArgs e)
        {
            var ev = (sender as ListBox)?.SelectedItem;
            if (ev == null) return;
            _main.ShowEvent((TableModel)ev);
        }


        /// <summary>
        /// The button's Tag holds the event's Index as a boxed int; First throws if no row in
        /// EventsTableData has that index.
        /// </summary>
        private void ButtonShowEventClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null) return;
            var index = (int) button.Tag;
            _main.ShowEvent(_main.EventsTableData.First(x=>x.Index== index));
        }

        private void TrucksShowClick(object sender, MouseButtonEventArgs e)
        {
            var truck = (sender as ListBox)?.SelectedItem;
            if (truck == null) return;
            _main.ShowTruck((TableModel)truck);
        }

        private void RequestShowClick(object sender, MouseButtonEventArgs e)
        {
            var request = (sender as ListBox)?.SelectedItem;
            if (request == null) return;
            _main.ShowRequest((TableModel)request);
        }

        

        private void AtpShowClic(object sender, MouseButtonEventArgs e)
        {
            var atp = (sender as ListBox)?.SelectedItem;
            if (atp == null) return;
            _main.ShowAtp((TableModel)atp);
        }

        #endregion



        /// <summary>
        /// Closes every open window of the application, including dialogs opened from this one,
        /// then calls CloseAll on Main.
        /// </summary>
        private void MainWindowClosed(object sender, EventArgs e)
        {
            foreach (Window window in Application.Current.Windows)
            {
                window.Close();
            }

            _main.CloseAll();
        }

        private void CheckShowClic(object sender, MouseButtonEventArgs e)
        {
            var check = (sender as ListBox)?.SelectedItem;
            if (check == null) return;
            _main.ShowCheck((TableModel)check);
        }

        private void AccreditatuinClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void WaitClick(object sender, RoutedEventArgs e)
        {

            _main.CheckShowMode(WaitCheckBox.IsChecked == true);
        }

        /// <summary>
        /// SelectionChanged bubbles up from child selectors such as combo boxes and list boxes, so
        /// only events raised by a TabControl are handled; tabs 3, 4, 5, 7 and 8 reload on every
        /// selection, and other indexes do nothing here.
        /// </summary>
        private void MainTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(e.Source is TabControl)) return;
            switch (MainTab.SelectedIndex)
            {
                case 3:
                    _main.LoadRequests(); break;
                case 4:
                    _main.LoadAtp(); break;
                case 5:
                    _main.LoadCheck(WaitCheckBox.IsChecked == true); break;
                case 7:
                    _main.LoadUsersTable(); break;
                case 8: _main.SelectTrips();break;
                    
            }
        } 

        private void UserEdit(object sender, RoutedEventArgs e)
        {
           // Tag is expected to hold the user id as a boxed int; a missing button or Tag does
           // nothing.
           var userId =  (sender as Button)?.Tag;
            if (userId != null)
                _main.OpenUser((int) userId);
        }

        /// <summary>
        /// Stops at page 0: from step 1 it moves to 0 and reloads, from 0 it returns without
        /// reloading; UpListClick increments with no bound here.
        /// </summary>
        private void DownListClick(object sender, RoutedEventArgs e)
        {
            if (_main.CurrentStep <= 0) return;
            _main.CurrentStep--;
            _main.LoadUsersTable();
        }

        private void UpListClick(object sender, RoutedEventArgs e)
        {
            _main.CurrentStep++;
            _main.LoadUsersTable(); 
        }

        /// <summary>
        /// Resets CurrentStep to 0 before reloading the users table.
        /// </summary>
        private void PageStepChanged(object sender, RoutedEventArgs e)
        {
            _main.CurrentStep = 0;
            _main.LoadUsersTable();
        }

        private void DeleteSelectedUsers(object sender, RoutedEventArgs e)
        {
            _main.DeleteSelectedUsers();
        }

        private void CreateNewUser(object sender, RoutedEventArgs e)
        {
            _main.CreateNewUser();
        }

        /// <summary>
        /// Same paging as the users list, using CurrentStepAtp and reloading the Atp list.
        /// </summary>
        private void DownListClickAtp(object sender, RoutedEventArgs e)
        {
            if (_main.CurrentStepAtp <= 0) return;
            _main.CurrentStepAtp--;
            _main.LoadAtp();
        }

        private void UpListClickAtp(object sender, RoutedEventArgs e)
        {
            _main.CurrentStepAtp++;
            _main.LoadAtp();
        }

        private void PhoneSettings(object sender, RoutedEventArgs e)
        {
            // Opens the SoftPhoneProperty dialog modally on App.SfPhone.
            var settings = new SoftPhoneProperty(App.SfPhone);
            settings.ShowDialog();
        }

        private void Update(object sender, RoutedEventArgs e)
        {
            // Passes true, unlike the startup check in MainWindowLoaded.
            _main.CheckUpdate(true);
        }

        private void ShowDocWindow(object sender, RoutedEventArgs e)
        {
            _main.ShowDocWindow();
        }
    }
}
