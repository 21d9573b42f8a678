// Stand-in for UnityGameFramework's UIForm: marks an opened form instance with its serial id, asset and logic.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class UIForm : MonoBehaviour
    {
        public int SerialId
        {
            get;
            private set;
        }

        public string UIFormAssetName
        {
            get;
            private set;
        }

        public UIFormLogic Logic
        {
            get;
            private set;
        }

        internal void Set(int serialId, string uiFormAssetName, UIFormLogic logic)
        {
            SerialId = serialId;
            UIFormAssetName = uiFormAssetName;
            Logic = logic;
        }
    }
}
