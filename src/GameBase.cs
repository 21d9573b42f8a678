/*
 * Base of the game modes: Initialize builds the asteroid table from the Resources text asset and
 * finds the scene's GameBackground, and Update is an empty per-frame hook for subclasses to
 * override.
 */
using GameFramework.DataTable;
using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// 游戏模式基类: loads the data tables the mode reads and finds the scene's background.
    /// </summary>
    public abstract class GameBase
    {
        public abstract GameMode GameMode
        {
            get;
        }

        protected GameBackground SceneBackground
        {
            get;
            private set;
        }

        public virtual void Initialize()
        {
            // The table lives in the shared DataTable component, so a second Initialize, from
            // another mode or the same one, reuses it instead of creating it twice.
            if (!GameEntry.DataTable.HasDataTable<DRAsteroid>())
            {
                IDataTable<DRAsteroid> dtAsteroid = GameEntry.DataTable.CreateDataTable<DRAsteroid>();
                foreach (string row in Resources.Load<TextAsset>("DataTables/Asteroid").text.Split('\n'))
                {
                    // A file with CRLF endings leaves a '\r' after the split on '\n'; trimming it
                    // keeps it out of the last column and lets a blank line be skipped.
                    string dataRow = row.TrimEnd('\r');
                    // '#' lines are comments.
                    if (dataRow.Length == 0 || dataRow[0] == '#')
                    {
                        continue;
                    }
                    dtAsteroid.AddDataRow(dataRow, null);
                }
            }

            // FindObjectOfType gives null when the scene has no GameBackground, and
            // SceneBackground is then null.
            SceneBackground = Object.FindObjectOfType<GameBackground>();
        }

        public virtual void Update(float elapseSeconds, float realElapseSeconds)
        {
        }
    }
}
