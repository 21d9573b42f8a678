/*
 * Gives any GameObject a single shared click hook. Get adds the component once and then returns
 * that same instance, and a pointer click invokes whatever handlers are on CLICK_EVENT, passing
 * the clicked object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValneVio
{
    /// <summary>
    /// 事件监听类
    /// </summary>
    public class UIEventTrigger : EventTrigger
    {
        // 委托声明
        public delegate void VoidDelegate(GameObject go);

        // 单击回调
        public VoidDelegate CLICK_EVENT;

        // 单击按下回调
        public VoidDelegate CLICK_DOWN_EVENT;

        // 添加事件监听
        public static UIEventTrigger Get(GameObject go)
        {
            // Because the existing component is reused, every caller adds to and removes from the
            // same delegates. This is why forms must remove their handlers with -= when they
            // close.
            UIEventTrigger listener = go.GetComponent<UIEventTrigger>();
            if (listener == null) listener = go.AddComponent<UIEventTrigger>();
            return listener;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // The clicked GameObject is passed along, so one handler can serve several buttons.
            if (CLICK_EVENT != null) CLICK_EVENT(gameObject);
        }
    }
}
