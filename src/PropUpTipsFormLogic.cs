/*
 * Runs a confirm/cancel prompt form. On open it reads a PropUpTipsArgs from userData, shows its
 * message, and connects both buttons to run the matching callback before closing the form through
 * UIMgr.
 */
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace ValneVio
{
    public class PropUpTipsFormLogic : UGuiForm
    {
        private PropUpTipsFormView view;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            view = new PropUpTipsFormView(this.transform);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // The cast expects userData to be the PropUpTipsArgs that UIMgr.OpenPropUpTips passes
            // in, and any other type throws here.
            PropUpTipsArgs tipArgs = (PropUpTipsArgs)userData;

            // The caller's callback runs first, and a null callback is skipped by the
            // null-conditional call. Closing through UIMgr then also drops the form's entry from
            // UIMgr's table of open forms.
            UIComponentExpand.AddListenerClick(view.btn_Confirm, () =>
            {
                tipArgs.ConfirmCallBack?.Invoke();
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.PropUpTipsForm);
            });
            UIComponentExpand.AddListenerClick(view.btn_Cancel, () =>
            {
                tipArgs.CancelCallBack?.Invoke();
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.PropUpTipsForm);
            });

            view.txt_TipsContent.text = tipArgs.TipsMessage;
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
    }
}
