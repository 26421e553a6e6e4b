using System.Collections.Generic;
using Manager.Model;

namespace Manager.View
{
    /// <summary>
    /// The list of documents from the documents server.
    /// </summary>
    public partial class DocWindow
    {
        public DocWindow(List<DiadocTable> documents)
        {
            InitializeComponent();
            DocumentsList.ItemsSource = documents;
        }
    }
}
