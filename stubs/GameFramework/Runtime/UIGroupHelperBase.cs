// Stand-in for UnityGameFramework's UIGroupHelperBase: the per-group helper that takes the group's depth.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class UIGroupHelperBase : MonoBehaviour
    {
        public abstract void SetDepth(int depth);
    }
}
