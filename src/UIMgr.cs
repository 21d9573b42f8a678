/*
 * Keeps track of the forms it opens. Each form ID is mapped to the serial ID that the UI component
 * returns, and closing is done by that serial ID. Only forms recorded in the table can be closed
 * by form ID or by CloseAllUIForm. The floating-tips form is opened without an entry, so these
 * methods do not close it.
 */
using GameFramework.Sound;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public class UIMgr : MonoSingleton<UIMgr>
    {
        /// <summary>
        /// There is at most one entry per form ID, which is why OpenUIForm refuses an ID that is
        /// already open.
        /// </summary>
        private Dictionary<UIFormId, int> dicOpenUIForms = new Dictionary<UIFormId, int>();

        public void OpenUIForm(UIFormId uiFormId)
        {
            // A form that is already open is logged and ignored, and its existing entry is kept.
            if (dicOpenUIForms.ContainsKey(uiFormId))
            {
                Log.Error("open ui form faill .");
                return;
            }
            int? serialId = GameEntry.UI.OpenUIForm(uiFormId);
            dicOpenUIForms.Add(uiFormId, serialId.Value);
        }
        /// <summary>
        /// No entry is recorded for the floating-tips form, so it is never closed here.
        /// </summary>
        public void OpenFloatTipsForm(string tipContent)
        {
            GameEntry.UI.OpenUIForm(UIFormId.FloatTipsForm, tipContent);
        }

        public void OpenPropUpTips(string tipMsg ,Action confirmCallBack  ,Action cancelCallBack =null )
        {
            PropUpTipsArgs tipArgs = new PropUpTipsArgs();
            tipArgs.CancelCallBack = cancelCallBack;
            tipArgs.ConfirmCallBack = confirmCallBack;
            tipArgs.TipsMessage= tipMsg;

            // Unlike OpenUIForm, this method does not check first. Dictionary.Add throws if a
            // prop-up form is still recorded, so the earlier one must be closed through
            // CloseUIForm first.
            int? serialId = GameEntry.UI.OpenUIForm(UIFormId.PropUpTipsForm, tipArgs);
            dicOpenUIForms.Add(UIFormId.PropUpTipsForm, serialId.Value);
        }

        public void OpenWaitLoadAD()
        {
            int? serialId = GameEntry.UI.OpenUIForm(UIFormId.DefaulMaskForm, "我是广告等到 mask");
            dicOpenUIForms.Add(UIFormId.DefaulMaskForm, serialId.Value);
        }
        /// <summary>
        /// An ID that is not recorded is ignored, so closing twice does nothing.
        /// </summary>
        public void CloseUIForm(UIFormId uiFormId)
        {
            if (dicOpenUIForms.ContainsKey(uiFormId))
            {
                GameEntry.UI.CloseUIForm(dicOpenUIForms[uiFormId]);
                dicOpenUIForms.Remove(uiFormId);
            }
        }
        public void CloseAllUIForm()
        {
            // The table is cleared only after the loop, because removing entries while iterating
            // the dictionary would throw.
            foreach (var kp in dicOpenUIForms)
            {
                GameEntry.UI.CloseUIForm(kp.Value);
            }
            dicOpenUIForms.Clear();
        }
    }
}
