/*
 * Game event for UI notifications with the fixed id 6001. Create sets the notification type, the
 * message text and optional custom data. Clear resets them to UNKNOWN, an empty string and null.
 */
using GameFramework.Event;
namespace ValneVio
{
    public sealed class UINotifyEventArgs : GameEventArgs
    {
        /// <summary>
        /// 界面消息类型
        /// </summary>
        public static readonly int EventId = 6001;

        /// <summary>
        /// 界面公共消息id
        /// </summary>
        public override int Id
        {
            // Every instance returns the same id, so listeners subscribe once and tell
            // notifications apart by mUINotifyEvent.
            get { return EventId; }
        }


        public string NotifyMsg { get; private set; }

        /// <summary>
        /// 自定义数据
        /// </summary>
        public object CustomData { get; private set; }


        /// <summary>
        /// 界面消息类型
        /// </summary>
        public UINotifyEvent mUINotifyEvent { get; private set; }



        /// <summary>
        /// 创建ui事件 
        /// </summary>
        /// <param name="uiNotifyEvent">界面消息类型</param>
        /// <param name="userData">自定义数据 例如 任务改变事件 会将任务id放在里面  背包改变事件 会将物品id放在customdata中 </param>
        public static UINotifyEventArgs Create(UINotifyEvent uiNotifyEvent, string notifyMsg, object userData = null)
        {
            // A new instance is allocated here, not taken from ReferencePool.
            var eventArgs = new UINotifyEventArgs();
            eventArgs.mUINotifyEvent = uiNotifyEvent;
            eventArgs.NotifyMsg = notifyMsg;
            eventArgs.CustomData = userData;
            return eventArgs;
        }

        /// <summary>
        /// Resets all three values so a reused instance carries nothing over.
        /// </summary>
        public override void Clear()
        {
            NotifyMsg = "";
            mUINotifyEvent = UINotifyEvent.UNKNOWN;
            CustomData = null;
        }

    }
}
