/*
 * Plain task entry holding a name, an integer status and priority, an executor and text, with no
 * behaviour.
 */
namespace Manager.Model
{
    public class TaskListItem
    {
        public string TaskName { get; set; }
        public int Status { get; set; }
        public int Priority { get; set; }
        public string Executor { get; set; }
        public string Text { get; set; }
    }
}
