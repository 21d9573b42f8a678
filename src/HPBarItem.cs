using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// 血条 UI 对象，由 HPBarItemObject 池化。
    /// </summary>
    public class HPBarItem : MonoBehaviour
    {
    }
}
