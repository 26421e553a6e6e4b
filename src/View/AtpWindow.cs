/*
 * Fills the panels of a carrier's card for one client id from DataSource and shows a scanned
 * document on request. The load awaits each read in turn, so the panels fill one after another and
 * an exception stops the later reads. A scan arrives as a System.Drawing image, is saved as PNG
 * into memory and turned into a WPF bitmap by AccreditationWindow.ToImage.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using Manager.Model;

namespace Manager.View
{
    /// <summary>
    /// The card of a carrier company (АТП) from the CRM.
    /// </summary>
    public partial class AtpWindow
    {
        private readonly DataSource _dataSource;
        private readonly int _clientId;

        public AtpWindow(DataSource dataSource, int clientId)
        {
            InitializeComponent();
            _dataSource = dataSource;
            _clientId = clientId;
        }

        private async void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ClientPanel.DataContext = await _dataSource.GetQuaratraClient(_clientId);
            RequisitesPanel.DataContext = await _dataSource.GetQuaratraClientRequisites(_clientId);
            StepsPanel.DataContext = await _dataSource.GetClientsSteps(_clientId);
            ContractPanel.DataContext = await _dataSource.GetClientQuaratraContract(_clientId);
            InvoicePanel.DataContext = await _dataSource.GetInvoiceOkep(_clientId);
            CommentsList.ItemsSource = await _dataSource.GetQuaratraComment(_clientId);
        }

        private async void ShowScanClick(object sender, RoutedEventArgs e)
        {
            ScanImage.Source = null;
            // The old scan is cleared first, so text that is not an integer, such as "3a", leaves
            // the image empty with no message.
            if (!int.TryParse(DocumentTypeBox.Text, out var documentId))
                return;

            var scan = await _dataSource.GetScan(_clientId, documentId);
            if (scan == null)
            {
                MessageBox.Show("Скан этого документа не найден.", "АТП");
                return;
            }

            using (var stream = new MemoryStream())
            {
                scan.Save(stream, ImageFormat.Png);
                ScanImage.Source = AccreditationWindow.ToImage(stream.ToArray());
            }
        }
    }
}
