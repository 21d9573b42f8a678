// Stand-in for GameFramework's ObjectBase: a pooled wrapper around a target object.
using System;

namespace GameFramework.ObjectPool
{
    public abstract class ObjectBase : IReference
    {
        public string Name
        {
            get;
            private set;
        }

        public object Target
        {
            get;
            private set;
        }

        protected void Initialize(object target)
        {
            Initialize(null, target);
        }

        protected void Initialize(string name, object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            Name = name ?? string.Empty;
            Target = target;
        }

        /// <summary>
        /// Called when the pool drops the object; frees the target.
        /// </summary>
        protected internal abstract void Release(bool isShutdown);

        public virtual void Clear()
        {
            Name = null;
            Target = null;
        }
    }
}
