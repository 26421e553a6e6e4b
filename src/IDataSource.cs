/*
 * Declares the reads a data source must offer, each giving rows as TableModel lists;
 * GetActualRequests and GetCheck return theirs as tasks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Manager.Model
{
    public interface IDataSource
    {
        List<TableModel> GetTasks();

        List<TableModel> GetEvents();

        List<TableModel> GetTrucks();

        Task<List<TableModel>> GetActualRequests();

        Task<List<TableModel>> GetCheck();
    }
}
