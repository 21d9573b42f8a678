/*
 * Turns one tab-separated row of the asteroid table into an id and an asset name;
 * GameBase.Initialize fills the table row by row, and EntityExtension.ShowAsteroid looks rows up
 * by an asteroid's TypeId.
 */
using GameFramework.DataTable;

namespace ValneVio
{
    /// <summary>
    /// 小行星表 (assets/DataTables/Asteroid.txt): tab-separated, first column the id.
    /// </summary>
    public class DRAsteroid : IDataRow
    {
        public int Id
        {
            get;
            private set;
        }

        public string AssetName
        {
            get;
            private set;
        }

        /// <summary>
        /// A row needs at least two columns, else IndexOutOfRangeException, and a whole-number id,
        /// else FormatException; it never returns false, and columns after the second are ignored.
        /// </summary>
        public bool ParseDataRow(string dataRowString, object userData)
        {
            string[] columns = dataRowString.Split('\t');
            Id = int.Parse(columns[0]);
            AssetName = columns[1];
            return true;
        }
    }
}
