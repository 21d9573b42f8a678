/*
 * Object-pool wrapper for HP bar items. Create takes a wrapper from ReferencePool and binds it to
 * the target, and Release destroys the target's GameObject.
 */
using GameFramework;
using GameFramework.ObjectPool;
using UnityEngine;

namespace ValneVio
{
    public class HPBarItemObject : ObjectBase
    {
        public static HPBarItemObject Create(object target)
        {
            HPBarItemObject hpBarItemObject = ReferencePool.Acquire<HPBarItemObject>();
            hpBarItemObject.Initialize(target);

            return hpBarItemObject;
        }

        protected override void Release(bool isShutdown)
        {
            // The cast throws if the target is not an HPBarItem. A null target skips the destroy.
            HPBarItem hpBarItem = (HPBarItem)Target;
            if (hpBarItem == null)
            {
                return;
            }

            Object.Destroy(hpBarItem.gameObject);
        }
    }
}
