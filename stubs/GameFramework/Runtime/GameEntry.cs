// Stand-in for UnityGameFramework's GameEntry: hands out the framework components, making each on first request.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public static class GameEntry
    {
        private static readonly Dictionary<Type, GameFrameworkComponent> s_Components = new Dictionary<Type, GameFrameworkComponent>();
        private static GameObject s_Root = null;

        /// <summary>
        /// The component of type T under the "GameFramework" object; both are made again once destroyed.
        /// </summary>
        public static T GetComponent<T>() where T : GameFrameworkComponent
        {
            GameFrameworkComponent cached;
            if (s_Components.TryGetValue(typeof(T), out cached) && cached != null)
            {
                return (T)cached;
            }

            if (s_Root == null)
            {
                s_Root = new GameObject("GameFramework");
            }

            T component = s_Root.AddComponent<T>();
            s_Components[typeof(T)] = component;
            return component;
        }
    }
}
