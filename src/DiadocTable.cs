/*
 * Row of a checkable list: an index, a checked flag and three display strings.
 */
namespace Manager.Model
{
    public class DiadocTable
    {
        public int Index { get; set; }
        public bool IsChecked { get; set; }

        public string Title { get; set; }

        public string Status { get; set; }

        public string Date { get; set; }
    }
}
