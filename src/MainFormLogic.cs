/*
 * Runs the main menu. On open it queries user info, by UserId when online and with id 0 otherwise,
 * wires five buttons that open other forms, and subscribes to web replies. OnWebRespSucc routes
 * each reply by request type: it refreshes player info and raises a WeChat bind prompt, re-queries
 * user info and task rules after replies that change rewards, or rebroadcasts results as
 * UINotifyEventArgs for other listeners. Button handlers and the web subscription are added in
 * OnOpen and removed in OnClose in matching pairs.
 */
using DG.Tweening;
using GameFramework.Event;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public class MainFormLogic : UGuiForm
    {
        /// <summary>
        /// Built once in OnInit and used by OnOpen and OnClose to reach the buttons.
        /// </summary>
        private MainFormView view;
        /// <summary>
        /// Raises the bind-WeChat prompt once for this form instance, though user info is queried
        /// many times.
        /// </summary>
        private bool IsCheckBind = false;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

            view = new MainFormView(transform);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // The user id sent depends on how the session began: OnOnlineEnterGame sets the online
            // flag, while the test entry and the auto-login path arrive here differently.
            if (GameMgr.INS.IsOnline)
            {
                WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
            }
            else
            {
                WebUtility.Send_QueryUserInfo(0);
            }

            // Each handler added here has a matching removal in OnClose.
            UIEventTrigger.Get(view.btn_EnterGmae.gameObject).CLICK_EVENT += Click_EnterGame;
            UIEventTrigger.Get(view.btn_SignIn.gameObject).CLICK_EVENT += Click_Sign;
            UIEventTrigger.Get(view.btn_DailyTask.gameObject).CLICK_EVENT += Click_DailyTask;
            UIEventTrigger.Get(view.btn_PlayerInfo.gameObject).CLICK_EVENT += Click_PlayerInfo;
            UIEventTrigger.Get(view.btn_Setting.gameObject).CLICK_EVENT += Click_Setting;
            GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, OnWebRespSucc);

            GameEntry.Sound.PlayMusic((int)AudioEnum.MUSIC_MAIN_BG);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            UIEventTrigger.Get(view.btn_EnterGmae.gameObject).CLICK_EVENT -= Click_EnterGame;
            UIEventTrigger.Get(view.btn_SignIn.gameObject).CLICK_EVENT -= Click_Sign;
            UIEventTrigger.Get(view.btn_DailyTask.gameObject).CLICK_EVENT -= Click_DailyTask;
            UIEventTrigger.Get(view.btn_PlayerInfo.gameObject).CLICK_EVENT -= Click_PlayerInfo;
            UIEventTrigger.Get(view.btn_Setting.gameObject).CLICK_EVENT -= Click_Setting;
            GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

        }

        private void Click_EnterGame(GameObject btnGo)
        {
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            // The game form opens before this form closes; opening this form again later runs
            // OnOpen again, which sends a fresh user-info query.
            UIMgr.INS.OpenUIForm(UIFormId.GameForm);
            UIMgr.INS.CloseUIForm(UIFormId.MainForm);
        }

        private void Click_Sign(GameObject btnGo)
        {
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            // The sign-in form opens on top while this form stays open, so this form's handler
            // keeps receiving web replies meanwhile.
            UIMgr.INS.OpenUIForm(UIFormId.SignInForm);
        }

        private void Click_DailyTask(GameObject btnGo)
        {
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            UIMgr.INS.OpenUIForm(UIFormId.DailyTaskFrom);
        }

        private void Click_PlayerInfo(GameObject btnGo)
        {
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            UIMgr.INS.OpenUIForm(UIFormId.PlayerInfoForm);
        }

        private void Click_Setting(GameObject btnGo)
        {
            UIMgr.INS.OpenUIForm(UIFormId.SettingForm);
        }

        /// <summary> Web提交操作成功 </summary>
        private void OnWebRespSucc(object sender, GameEventArgs e)
        {
            WebRequestEventArgs evt = (WebRequestEventArgs)e;
            JsonData jRespData = JsonMapper.ToObject(evt.RespData);
            // The raw response text is logged together with the request type.
            Log.Info("MainFormLogic  OnWebRespSucc: " + evt.WebReqEnum.ToString() + "   " + evt.RespData);
            int stateInt = int.Parse(jRespData["state"].ToString());

            if (evt.WebReqEnum == WebRequestEnum.GET_USER_INFO)
            {
                if (stateInt == 200)
                {
                    // Player info is replaced from data before the bind check, so the check reads
                    // the fresh WeChatOpenId.
                    GameMgr.INS.UpdateUserInfo(jRespData["data"]);
                    // An empty open id means no WeChat account is bound; the prompt is raised
                    // once, and confirming sets IsBindWeChat before authorization.
                    if (GameMgr.INS.mPlayerInfo.WeChatOpenId == "" && IsCheckBind == false)
                    {
                        string content = "发现未绑定微信，可能会影响部分体验，是否前往绑定微信?";
                        System.Action funConfirm = () => {
                            GameMgr.INS.IsBindWeChat = true;
                            GameMgr.INS.CallWeChatAuth();
                        };
                        UIMgr.INS.OpenPropUpTips(content, funConfirm);
                        // The flag is set when the prompt opens rather than on confirm, so
                        // declining the prompt also stops it from reappearing.
                        IsCheckBind = true;
                    }
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.IDENTITY)
            {
                if (stateInt == 200)
                {
                    // Only success is forwarded; replies to this request with other states produce
                    // no notification here.
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.REAL_NAME_SUCC, "实名认证成功！"));
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.REVISE_PWD)
            {
                if (stateInt == 200)
                {
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.REVISE_PWD_SUCC, "修改密码成功 - 请重新登陆！"));
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.EXCHANGE_CASH_RECORD)
            {
                if (stateInt == 200)
                {
                    // The reply's data node is passed unchanged as the event payload for the
                    // listening form to read.
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_EXCHANGE_CASH_RECORD, "", jRespData["data"]));
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.EXCHANGE_CASH_RULE)
            {
                if (stateInt == 200)
                {
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_EXCHANGE_CASH_RULE, "", jRespData["data"]));
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.EXCHANGE_CASH_RULE_CHECK)
            {
                if (stateInt == 200)
                {
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_EXCHANGE_CASH_RULE_CHECK, "", jRespData["data"]));
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.BIND_WECHAT)
            {
                if (stateInt == 200)
                {
                    // The re-query sends the new binding into player info through the
                    // GET_USER_INFO branch above.
                    WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
                    UIMgr.INS.OpenFloatTipsForm("绑定微信成功");
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.TASK_REWARD || evt.WebReqEnum == WebRequestEnum.SET_INVITECODE_AWARD)
            {
                if (stateInt == 200)
                {
                    // A reward may change both the user's totals and the task states, so both are
                    // queried again.
                    WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
                    WebUtility.Send_QueryTaskRule(GameMgr.INS.mPlayerInfo.UserId);
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.WATCH_AD)
            {
                if (stateInt == 200)
                {
                    WebUtility.Send_QueryTaskRule(GameMgr.INS.mPlayerInfo.UserId);
                    // A state-200 reply clears this flag after the task rules are requested again.
                    GameMgr.INS.IsNormalWatchAD = false;
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.SET_INVITE_CODE)
            {
                // This is the only branch here that acts on state 500. Failure and success both
                // fire the same notify id, with the server message on failure and fixed text on
                // success, so listeners can tell them apart only by the text.
                if (stateInt == 500)
                {
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_SET_INVITE_CODE_FAILL, jRespData["message"].ToString()));
                }
                else if (stateInt == 200)
                {
                    WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
                    WebUtility.Send_QueryTaskRule(GameMgr.INS.mPlayerInfo.UserId);
                    GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_SET_INVITE_CODE_FAILL, "设置邀请码成功!"));
                }
            }
        }
    }
}
