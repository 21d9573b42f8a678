// Stand-in for UnityGameFramework's DataTableComponent: one data table per row type.
using System;
using System.Collections.Generic;
using GameFramework.DataTable;

namespace UnityGameFramework.Runtime
{
    public sealed class DataTableComponent : GameFrameworkComponent
    {
        private sealed class DataTable<T> : IDataTable<T> where T : class, IDataRow, new()
        {
            private readonly Dictionary<int, T> m_DataRows = new Dictionary<int, T>();

            public int Count
            {
                get
                {
                    return m_DataRows.Count;
                }
            }

            /// <summary>
            /// The row with this id, or null.
            /// </summary>
            public T GetDataRow(int id)
            {
                T dataRow;
                return m_DataRows.TryGetValue(id, out dataRow) ? dataRow : null;
            }

            /// <summary>
            /// Parses the line into a new row and stores it by its id; false if the row does not parse.
            /// </summary>
            public bool AddDataRow(string dataRowString, object userData)
            {
                T dataRow = new T();
                if (!dataRow.ParseDataRow(dataRowString, userData))
                {
                    return false;
                }

                if (m_DataRows.ContainsKey(dataRow.Id))
                {
                    throw new InvalidOperationException("Data row '" + dataRow.Id + "' already exists in data table '" + typeof(T).FullName + "'.");
                }

                m_DataRows.Add(dataRow.Id, dataRow);
                return true;
            }
        }

        private readonly Dictionary<Type, object> m_DataTables = new Dictionary<Type, object>();

        public IDataTable<T> CreateDataTable<T>() where T : class, IDataRow, new()
        {
            if (HasDataTable<T>())
            {
                throw new InvalidOperationException("Data table '" + typeof(T).FullName + "' already exists.");
            }

            DataTable<T> dataTable = new DataTable<T>();
            m_DataTables.Add(typeof(T), dataTable);
            return dataTable;
        }

        /// <summary>
        /// The table of row type T, or null.
        /// </summary>
        public IDataTable<T> GetDataTable<T>() where T : IDataRow
        {
            object dataTable;
            return m_DataTables.TryGetValue(typeof(T), out dataTable) ? (IDataTable<T>)dataTable : null;
        }

        public bool HasDataTable<T>() where T : IDataRow
        {
            return m_DataTables.ContainsKey(typeof(T));
        }
    }
}
