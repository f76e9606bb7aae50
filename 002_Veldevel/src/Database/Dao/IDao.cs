/*
 * A table accessor: initTable takes a connection string, and deleteTable takes nothing.
 */
namespace Veldevel.Database.Dao
{
    public interface IDao
    {
        void initTable(string connStr);
        void deleteTable();
    }
}
