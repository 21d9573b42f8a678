// Stand-in for UnityGameFramework's GameFrameworkComponent: the base of the framework components.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class GameFrameworkComponent : MonoBehaviour
    {
    }
}
