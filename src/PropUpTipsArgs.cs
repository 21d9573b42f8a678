/*
 * Arguments of a tip popup: the message text and the actions to run on confirm and on cancel.
 */
using System;

namespace ValneVio
{
    /// <summary>
    /// 弹窗提示参数
    /// </summary>
    public class PropUpTipsArgs
    {
        public string TipsMessage;
        public Action ConfirmCallBack;
        public Action CancelCallBack;
    }
}
