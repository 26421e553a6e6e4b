using System.Windows;
using Manager.Model.SqlTables;

namespace Manager.View
{
    /// <summary>
    /// Edits a copy of a place: its name and coordinates. The copy is Place once DialogResult is true.
    /// </summary>
    public partial class LoadPlaceEditor
    {
        public LoadPlaceEditor(Places place)
        {
            InitializeComponent();
            Place = new Places { Id = place.Id, Name = place.Name, Latitude = place.Latitude, Longitude = place.Longitude };
            DataContext = Place;
        }

        public Places Place { get; }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
