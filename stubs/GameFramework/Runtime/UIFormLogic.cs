// Stand-in for UnityGameFramework's UIFormLogic: the form's script, called by the UIComponent as the form opens, updates and closes.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public abstract class UIFormLogic : MonoBehaviour
    {
        /// <summary>
        /// Once per instance, before its first open.
        /// </summary>
        protected internal virtual void OnInit(object userData)
        {
        }

        /// <summary>
        /// Every open, after the instance is activated.
        /// </summary>
        protected internal virtual void OnOpen(object userData)
        {
        }

        /// <summary>
        /// Every close, before the instance is deactivated.
        /// </summary>
        protected internal virtual void OnClose(bool isShutdown, object userData)
        {
        }

        /// <summary>
        /// Every frame while open.
        /// </summary>
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }
}
