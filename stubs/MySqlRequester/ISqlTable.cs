// Stand-in for the MySqlRequester library: a row of a table, known by its Id.
namespace MySqlRequester
{
    public interface ISqlTable
    {
        int Id { get; set; }
    }
}
