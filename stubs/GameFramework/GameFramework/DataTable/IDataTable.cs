// Stand-in for GameFramework's IDataTable: rows of one type, by id.
namespace GameFramework.DataTable
{
    public interface IDataTable<T> where T : IDataRow
    {
        int Count
        {
            get;
        }

        T GetDataRow(int id);

        bool AddDataRow(string dataRowString, object userData);
    }
}
