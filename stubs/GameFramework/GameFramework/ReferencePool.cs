// Stand-in for GameFramework's ReferencePool: per-type pools of released references, thread-safe.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    public static class ReferencePool
    {
        private static readonly Dictionary<Type, Queue<IReference>> s_Pools = new Dictionary<Type, Queue<IReference>>();

        /// <summary>
        /// Takes a released reference of type T, or makes a new one when none is pooled.
        /// </summary>
        public static T Acquire<T>() where T : class, IReference, new()
        {
            lock (s_Pools)
            {
                Queue<IReference> pool;
                if (s_Pools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
                {
                    return (T)pool.Dequeue();
                }
            }

            return new T();
        }

        /// <summary>
        /// Clears the reference and keeps it for the next Acquire of its type.
        /// </summary>
        public static void Release(IReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(nameof(reference));
            }

            reference.Clear();
            lock (s_Pools)
            {
                Queue<IReference> pool;
                if (!s_Pools.TryGetValue(reference.GetType(), out pool))
                {
                    pool = new Queue<IReference>();
                    s_Pools.Add(reference.GetType(), pool);
                }

                pool.Enqueue(reference);
            }
        }
    }
}
