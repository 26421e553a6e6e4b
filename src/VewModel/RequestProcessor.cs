/*
 * Loads one shipping request by its number, turns its load and unload places into map coordinates
 * and names, and exposes them, with the request's shipping days, as change-notifying properties
 * for a view to bind to. Load must run first. It fetches the request, then both places, then calls
 * SetPositions, and only then the shipping days, so every other member relies on _request and
 * _places being filled. The edit methods open a dialog on one place, swap the returned object into
 * _places and rerun SetPositions. Save then writes the whole _places list back through the same
 * DataSource instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Manager.Annotations;
using Manager.Model;
using Manager.Model.SqlTables;
using Manager.View;
using GMap.NET;





namespace Manager.VewModel
{
    public class RequestProcessor : INotifyPropertyChanged
    {
        private int _requestNum;
        private readonly DataSource _dataSource;
        private RequestShipping _request;

        private PointLatLng _loadPosition;
        private PointLatLng _unloadPosition;

        private string _loadPlaceName;
        private string _unloadPlaceName;
        /// <summary>
        /// Place rows fetched for the request's load and unload ids; the editors replace entries
        /// here and Save writes this list back.
        /// </summary>
        private List<Places> _places;
        private List<RequestShippingDay> _requestShipping;

        /// <summary>
        /// Only stores the number; nothing is fetched until Load is called.
        /// </summary>
        public RequestProcessor(int num)
        {
            _dataSource = new DataSource();
            RequestNum = num;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; bound properties update as each await
        /// finishes, and ShippingDay is set last.
        /// </summary>
        public async void Load()
        {
            _request = await _dataSource.GetRequest(RequestNum);
            // Both ids go in one query; if load and unload are the same place, the list holds that
            // id twice.
            var places = new List<int> { _request.PlaceLoad, _request.PlaceUnload };
            _places = await _dataSource.GetPlacesByIdsAsync(places);
            SetPositions();
            ShippingDay = await _dataSource.GetRequestShippingDay(_request.Id);
        }

        /// <summary>
        /// Looks each place up by id rather than by list position, so the order the data source
        /// returns them in does not matter; each assignment goes through a setter, raising four
        /// PropertyChanged notifications in all.
        /// </summary>
        private void SetPositions()
        {
            var load = _places.FirstOrDefault(x => x.Id == _request.PlaceLoad);
            var unload = _places.FirstOrDefault(x => x.Id == _request.PlaceUnload);
            
            LoadPosition = new PointLatLng((double)load.Latitude, (double)load.Longitude);
            UnloadPosition = new PointLatLng((double)unload.Latitude, (double)unload.Longitude);
            LoadPlaceName = load.Name;
            UnloadPlaceName = unload.Name;
        }

        public  List<RequestShippingDay> ShippingDay
        {
            get { return _requestShipping; }
            set
            {
                _requestShipping = value;
                OnPropertyChanged();
            }
        }
        public string LoadPlaceName
        {
            get { return _loadPlaceName; }
            set
            {
                _loadPlaceName = value;
                OnPropertyChanged();
            }
        }

        public string UnloadPlaceName
        {
            get { return _unloadPlaceName; }
            set
            {
                _unloadPlaceName = value;
                OnPropertyChanged();
            }
        }

        public PointLatLng LoadPosition
        {
            get { return _loadPosition; }
            set
            {
                _loadPosition = value;
                OnPropertyChanged();
            }
        }

        public PointLatLng UnloadPosition
        {
            get { return _unloadPosition; }
            set
            {
                _unloadPosition = value;
                OnPropertyChanged();
            }
        }

       public int RequestNum
        {
            get { return _requestNum; }
            set
            {
                _requestNum = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises its own
        /// name without passing a string.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sends the whole _places list, including places swapped in by the editors; on an
        /// exception it shows the exception message in an error box and returns before the success
        /// box is shown.
        /// </summary>
        public async void Save()
        {
            try
            {
                await _dataSource.Update(_places);
            }
            catch (Exception e)
            {
                MessageBox.Show("Не удалось сохранить изменения:\n" + e.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            MessageBox.Show("Изменения сохранены", "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public void EditLoadPlace()
        {
            var editor = new LoadPlaceEditor(_places.FirstOrDefault(x => x.Id == _request.PlaceLoad));

            if (editor.ShowDialog() == true)
            {
                // Finds the current object for the load id, takes its index and overwrites that
                // slot with the dialog's result, so the list keeps its length and order;
                // SetPositions then refreshes coordinates and names.
                _places[_places.IndexOf(_places.FirstOrDefault(x => x.Id == _request.PlaceLoad))] = editor.Place;
                SetPositions();
            }
        }

        public void EditUnLoadPlace()
        {
            var editor = new UnloadPlaceEditor(_places.FirstOrDefault(x => x.Id == _request.PlaceUnload));

            if (editor.ShowDialog() == true)
            {
                // Same swap as in EditLoadPlace, keyed by the unload id.
                _places[_places.IndexOf(_places.FirstOrDefault(x => x.Id == _request.PlaceUnload))] = editor.Place;
                SetPositions();
            }
        }


        
    }
}
