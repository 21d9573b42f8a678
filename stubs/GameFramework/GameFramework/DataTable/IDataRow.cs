// Stand-in for GameFramework's IDataRow: one row of a data table, parsed from its text line.
namespace GameFramework.DataTable
{
    public interface IDataRow
    {
        int Id
        {
            get;
        }

        bool ParseDataRow(string dataRowString, object userData);
    }
}
