// Stand-in for UnityGameFramework's Entity: marks a shown entity's object with its id, asset, group and user data.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class Entity : MonoBehaviour
    {
        public int Id
        {
            get;
            private set;
        }

        public string EntityAssetName
        {
            get;
            private set;
        }

        public string EntityGroupName
        {
            get;
            private set;
        }

        public object UserData
        {
            get;
            private set;
        }

        internal void Set(int id, string entityAssetName, string entityGroupName, object userData)
        {
            Id = id;
            EntityAssetName = entityAssetName;
            EntityGroupName = entityGroupName;
            UserData = userData;
        }
    }
}
