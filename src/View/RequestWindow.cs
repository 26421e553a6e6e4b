/*
 * Binds the card to a RequestProcessor built for the given request number and passes each button
 * click straight to it. The processor becomes the DataContext before Load is called, and all
 * editing and saving happen inside it.
 */
using System.Windows;
using Manager.VewModel;

namespace Manager.View
{
    /// <summary>
    /// The card of a shipping request, over its RequestProcessor.
    /// </summary>
    public partial class RequestWindow
    {
        private readonly RequestProcessor _processor;

        public RequestWindow(int requestNum)
        {
            InitializeComponent();
            _processor = new RequestProcessor(requestNum);
            DataContext = _processor;
            _processor.Load();
        }

        private void EditLoadPlaceClick(object sender, RoutedEventArgs e)
        {
            _processor.EditLoadPlace();
        }

        private void EditUnloadPlaceClick(object sender, RoutedEventArgs e)
        {
            _processor.EditUnLoadPlace();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            _processor.Save();
        }
    }
}
