/*
 * Shows the card of an accreditation record and writes it through DataSource on save. Drivers and
 * trucks are bound as new objects built from the item, and SaveClick updates them only when they
 * no longer equal that item. Any other item is bound as it is. ToImage turns stored bytes into a
 * bitmap, both for this card and for AtpWindow.
 */
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Manager.Model;
using Manager.Model.SqlTables;
using MySqlRequester;

namespace Manager.View
{
    /// <summary>
    /// The card of a driver, truck or trailer waiting for accreditation. It edits a copy where the
    /// table has one and saves only what changed.
    /// </summary>
    public partial class AccreditationWindow
    {
        private readonly DataSource _dataSource;
        private readonly ISqlTable _original;
        private readonly ISqlTable _edited;

        public AccreditationWindow(DataSource dataSource, ISqlTable item, byte[] photo)
        {
            InitializeComponent();
            _dataSource = dataSource;
            _original = item;
            switch (item)
            {
                case AccreditationDriver driver:
                    _edited = new AccreditationDriver(driver);
                    break;
                case AccreditationTruck truck:
                    _edited = new AccreditationTruck(truck);
                    break;
                default:
                    _edited = item;
                    break;
            }

            DataContext = _edited;
            if (photo != null)
                Photo.Source = ToImage(photo);
        }

        internal static BitmapImage ToImage(byte[] content)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(content))
            {
                image.BeginInit();
                // OnLoad makes EndInit read the whole stream, so the bitmap stays usable after the
                // using block disposes it.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }

            return image;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            switch (_edited)
            {
                case AccreditationDriver driver when !driver.Equals(_original):
                    _dataSource.Update(driver);
                    break;
                case AccreditationTruck truck when !truck.Equals(_original):
                    _dataSource.Update(truck);
                    break;
                // A trailer is bound as the item itself, so there is nothing to compare it with,
                // and it is updated on every save.
                case AccreditationTrailer trailer:
                    _dataSource.Update(trailer);
                    break;
            }

            // This is set even when nothing was written, so the caller also gets true for an
            // unchanged card.
            DialogResult = true;
        }
    }
}
