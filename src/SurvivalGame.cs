/*
 * Survival mode. On top of the base update, it spawns an asteroid at a random point in the enemy
 * spawn bounds once the accumulated time reaches one second.
 */
using UnityEngine;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Sound;

namespace ValneVio
{
    /// <summary>
    /// 生存模式。
    /// </summary>
    public class SurvivalGame : GameBase
    {
        /// <summary>
        /// Accumulates frame time between spawns.
        /// </summary>
        private float m_ElapseSeconds = 0f;

        /// <summary>
        /// 获取游戏模式。
        /// </summary>
        public override GameMode GameMode
        {
            get
            {
                return GameMode.Survival;
            }
        }

        public override void Update(float elapseSeconds, float realElapseSeconds)
        {
            base.Update(elapseSeconds, realElapseSeconds);

            m_ElapseSeconds += elapseSeconds;
            // The accumulator resets to zero instead of subtracting one second, so a 3-second
            // frame still spawns only one asteroid.
            if (m_ElapseSeconds >= 1.0f)
            {
                m_ElapseSeconds = 0f;
                IDataTable<DRAsteroid> drAsteroids = GameEntry.DataTable.GetDataTable<DRAsteroid>();
                // For example, min.x -10, size.x 20 and random 0.25 give x = -5. The z value is
                // built the same way, and y is fixed at 0.
                float x = SceneBackground.EnemySpawnBoundary.bounds.min.x + SceneBackground.EnemySpawnBoundary.bounds.size.x * (float)Utility.Random.GetRandomDouble();
                float z = SceneBackground.EnemySpawnBoundary.bounds.min.z + SceneBackground.EnemySpawnBoundary.bounds.size.z * (float)Utility.Random.GetRandomDouble();
                // The data id is picked from 60000 up to 60000 plus the table's row count minus
                // one.
                GameEntry.Entity.ShowAsteroid(new AsteroidData(GameEntry.Entity.GenerateSerialId(), 60000 + Utility.Random.GetRandom(drAsteroids.Count)) { Position = new Vector3(x, 0f, z) });
            }
        }
    }
}
