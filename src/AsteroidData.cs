using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// 小行星实体数据: the entity id, the data table row and where it shows.
    /// </summary>
    public class AsteroidData
    {
        public AsteroidData(int entityId, int typeId)
        {
            Id = entityId;
            TypeId = typeId;
        }

        public int Id
        {
            get;
            private set;
        }

        public int TypeId
        {
            get;
            private set;
        }

        public Vector3 Position
        {
            get;
            set;
        }
    }
}
