/*
 * Generic table row with four text cells, a position index and two flags, used by the mock data
 * lists.
 */
namespace Manager.Model
{
    public class TableModel
    {
        public string Column1 { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
        public string Column4 { get; set; }
        public int Index { get; set; }
        public bool IsWait { get; set; }
        public bool IsChecked { get; set; }
    }
}
