// Stand-in for UnityGameFramework's UnityExtension: GetOrAddComponent on a GameObject.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public static class UnityExtension
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }

            return component;
        }
    }
}
