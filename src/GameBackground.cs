using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// 游戏场景背景; enemies spawn inside its boundary.
    /// </summary>
    public class GameBackground : MonoBehaviour
    {
        public BoxCollider EnemySpawnBoundary;
    }
}
