using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// Finds the single instance in the scene, or makes it on a new GameObject named after the type.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance = null;

        public static T INS
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }
    }
}
