/*
 * Runs the launch screen's login flow. On open it plays the login music, hides every login panel
 * and sends a token refresh, then reacts to web replies in OnWebRespSucc. A good token refresh
 * leads to a user-info query, and user info with data moves straight to the main form. A failed
 * refresh, or user info without data, clears the saved token and reveals the login panel. The
 * phone path switches among a menu panel and password, code and register panels, each slid in with
 * DOTween, and every successful login reply passes through OnOnlineEnterGame, which stores the
 * token and swaps to the main form.
 */
using GameFramework.Event;
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public class LaunchFormLogic : UGuiForm
    {
        /// <summary>
        /// Built once in OnInit; every other method reaches panels and buttons through it, so it
        /// must exist before OnOpen runs.
        /// </summary>
        private LaunchFormView view;
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

            view = new LaunchFormView(transform);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // Each handler added here is removed in OnClose; the adds and removes must stay paired
            // or a reopened form would run a handler twice per click.
            UIEventTrigger.Get(view.btn_Wechat.gameObject).CLICK_EVENT += OnClick_WeChatLogin;
            UIEventTrigger.Get(view.btn_Phone.gameObject).CLICK_EVENT += OnClick_PhoneLogin;
            // test
            UIEventTrigger.Get(view.btn_TestEnterGame.gameObject).CLICK_EVENT += OnClick_TestEnterGame;

            // This handler receives every web reply event, not only this form's requests, so
            // OnWebRespSucc filters by WebReqEnum before acting.
            GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, OnWebRespSucc);

            HideAllLoginPanel();
            ShowLogin();

            GameEntry.Sound.PlayMusic((int)AudioEnum.MUSIC_LOGIN_BG);
            // test
            view.btn_TestEnterGame.gameObject.SetActive(false);

            // The login panel is hidden again right after ShowLogin, so nothing is shown while the
            // stored token is checked; OnWebRespSucc reveals it only when the token refresh
            // returns state 500 or the user-info reply has null data.
            view.tran_Login.gameObject.SetActive(false);

            // Starts the auto-login chain: an UPDATE_TOKEN reply with state 200 sends
            // Send_QueryUserInfo(0), and the GET_USER_INFO reply then opens the main form.
            WebUtility.Send_UpdateToken();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            UIEventTrigger.Get(view.btn_Wechat.gameObject).CLICK_EVENT -= OnClick_WeChatLogin;
            UIEventTrigger.Get(view.btn_Phone.gameObject).CLICK_EVENT -= OnClick_PhoneLogin;
            // test
            UIEventTrigger.Get(view.btn_TestEnterGame.gameObject).CLICK_EVENT -= OnClick_TestEnterGame;

            // Without this the handler would keep reacting to web replies, such as GET_USER_INFO,
            // after the form has closed.
            GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

        }

        /// <summary>
        /// Deactivates all five panels; ShowPwdLogin, ShowCodeLogin, ShowRegister,
        /// OnClick_PhoneLogin and the menu's close button run it before revealing a panel, so at
        /// most one panel is visible at a time.
        /// </summary>
        private void HideAllLoginPanel()
        {
            view.tran_Login.gameObject.SetActive(false);
            view.tran_PwdLogin.gameObject.SetActive(false);
            view.tran_Register.gameObject.SetActive(false);
            view.tran_CodeLogin.gameObject.SetActive(false);
            view.tran_PhoneLogin.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only activates the top panel and hides nothing, so callers hide the others first.
        /// </summary>
        private void ShowLogin()
        {
            view.tran_Login.gameObject.SetActive(true);
        }

        private void ShowPwdLogin()
        {
            HideAllLoginPanel();
            // The fields are cleared on every show, so text from an earlier attempt does not carry
            // over; the click lambdas below capture these InputField references.
            InputField inpPhoneNumb = view.tran_PwdLogin.FindInputField("inp_PhoneNumb");
            InputField inpPwd = view.tran_PwdLogin.FindInputField("inp_Pwd");
            inpPhoneNumb.text = "";
            inpPwd.text = "";

            // Slide-in: a zero-duration move to x = -1000 parks the panel off screen to the left,
            // and its OnComplete activates it and tweens it to x = 133 over 0.1 s. All four phone
            // panels use this pattern.
            view.tran_PwdLogin.DOLocalMoveX(-1000, 0).OnComplete(() =>
            {
                view.tran_PwdLogin.gameObject.SetActive(true);
                view.tran_PwdLogin.DOLocalMoveX(133, 0.1f);
            });

            // AddListenerClick replaces the button's earlier listeners, so showing the panel again
            // adds no second handler.
            view.tran_PwdLogin.FindButton("btn_Confirm").AddListenerClick(() =>
            {
                // The checks run in order, so with both fields empty only the phone-number tip
                // appears; the request goes out only when both are filled, and its reply arrives
                // in OnWebRespSucc.
                if (inpPhoneNumb.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("手机号不能为空!");
                    return;
                }
                if (inpPwd.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("密码不能为空!");
                    return;
                }

                WebUtility.Send_PhonePwdLogin(inpPhoneNumb.text, inpPwd.text);
            });

            view.tran_PwdLogin.FindButton("btn_Close").AddListenerClick(() =>
            {
                // Slides the panel out to x = 1500 over 0.1 s and then returns to the phone menu;
                // passing null works because OnClick_PhoneLogin never reads btnGo.
                view.tran_PwdLogin.DOLocalMoveX(1500, 0.1f).OnComplete(() =>
                {
                    OnClick_PhoneLogin(null);
                });
            });
        }

        /// <summary>
        /// Follows ShowPwdLogin's slide and validation pattern and adds a verify-code button whose
        /// label and cooldown come from the countdown keyed VERIFY_CODE_LOGIN.
        /// </summary>
        private void ShowCodeLogin()
        {
            HideAllLoginPanel();
            InputField inpPhoneNumb = view.tran_CodeLogin.FindInputField("inp_PhoneNumb");
            InputField inpCode = view.tran_CodeLogin.FindInputField("inp_Code");
            inpPhoneNumb.text = "";
            inpCode.text = "";

            view.tran_CodeLogin.DOLocalMoveX(-1000, 0).OnComplete(() =>
            {
                view.tran_CodeLogin.gameObject.SetActive(true);
                view.tran_CodeLogin.DOLocalMoveX(133, 0.1f);
            });

            Button btnGetVerifyCode = view.tran_CodeLogin.FindButton("btn_GetVerifyCode");

            // The countdown is held by CountDownUtility rather than the panel, so reopening the
            // panel mid-countdown restores the label: with 42 s left, the label shows the retry
            // text with 42. A returned -100 selects the default label instead.
            float timer = CountDownUtility.INS.GetCountDownTimer(CountDownEnum.VERIFY_CODE_LOGIN);
            if (timer == -100)
            {
                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
            }
            else
            {
                btnGetVerifyCode.transform.FindText("").text = $"({timer}s后重试)";
            }
            // The countdown is read again on each tap, so the button sends only while none runs.
            btnGetVerifyCode.AddListenerClick(() =>
            {
                if (CountDownUtility.INS.GetCountDownTimer(CountDownEnum.VERIFY_CODE_LOGIN) == -100)
                {
                    if (inpPhoneNumb.text == "")
                    {
                        UIMgr.INS.OpenFloatTipsForm("手机号不能为空!");
                        return;
                    }

                    // The code request is sent before the countdown starts; an empty phone number
                    // returns before either happens.
                    WebUtility.Send_ReqVerifyCode(inpPhoneNumb.text);

                    // Starts a 60 s countdown whose callback rewrites the label on each tick: a
                    // positive valueTimer shows the retry text with the seconds, and a valueTimer
                    // of 0 or less restores the default label.
                    CountDownUtility.INS.StartCountDown(CountDownEnum.VERIFY_CODE_LOGIN, 60, (valueTimer) =>
                    {
                        if (valueTimer <= 0)
                        {
                            btnGetVerifyCode.transform.FindText("").text = "获取验证码";
                        }
                        else
                        {
                            btnGetVerifyCode.transform.FindText("").text = $"({valueTimer}s后重试)";
                        }
                    });
                }
            });

            view.tran_CodeLogin.FindButton("btn_Confirm").AddListenerClick(() =>
            {
                if (inpPhoneNumb.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("手机号不能为空!");
                    return;
                }
                if (inpCode.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("短信验证码不能为空!");
                    return;
                }

                // The reply to this login is handled in OnWebRespSucc.
                WebUtility.Send_PhoneCodeLogin(inpPhoneNumb.text, inpCode.text);
            });

            view.tran_CodeLogin.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_CodeLogin.DOLocalMoveX(1500, 0.1f).OnComplete(() =>
                {
                    OnClick_PhoneLogin(null);
                });
            });
        }

        /// <summary>
        /// Same pattern with three fields; its verify-code countdown is keyed REGISTER_LOGIN, so a
        /// code requested here does not block the code-login panel's button, and the reverse holds
        /// too.
        /// </summary>
        private void ShowRegister()
        {
            HideAllLoginPanel();
            InputField inpPhoneNumb = view.tran_Register.FindInputField("inp_PhoneNumb");
            InputField inpPwd = view.tran_Register.FindInputField("inp_Pwd");
            InputField inpCode = view.tran_Register.FindInputField("inp_Code");
            inpPhoneNumb.text = "";
            inpPwd.text = "";
            inpCode.text = "";

            view.tran_Register.DOLocalMoveX(-1000, 0).OnComplete(() =>
            {
                view.tran_Register.gameObject.SetActive(true);
                view.tran_Register.DOLocalMoveX(133, 0.1f);
            });
            
            Button btnGetVerifyCode = view.tran_Register.FindButton("btn_GetVerifyCode");

            float timer = CountDownUtility.INS.GetCountDownTimer(CountDownEnum.REGISTER_LOGIN);
            if (timer == -100)
            {
                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
            }
            else
            {
                btnGetVerifyCode.transform.FindText("").text = $"({timer}s后重试)";
            }
            btnGetVerifyCode.AddListenerClick(() =>
            {
                if (CountDownUtility.INS.GetCountDownTimer(CountDownEnum.REGISTER_LOGIN) == -100)
                {
                    if (inpPhoneNumb.text == "")
                    {
                        UIMgr.INS.OpenFloatTipsForm("手机号不能为空!");
                        return;
                    }

                    WebUtility.Send_ReqVerifyCode(inpPhoneNumb.text);

                    CountDownUtility.INS.StartCountDown(CountDownEnum.REGISTER_LOGIN, 60, (valueTimer) =>
                    {
                        if (valueTimer <= 0)
                        {
                            btnGetVerifyCode.transform.FindText("").text = "获取验证码";
                        }
                        else
                        {
                            btnGetVerifyCode.transform.FindText("").text = $"({valueTimer}s后重试)";
                        }
                    });
                }
            });

            view.tran_Register.FindButton("btn_Confirm").AddListenerClick(() =>
            {
                // The checks run as phone number, password, then code, and the first empty field
                // stops the submit with its own tip.
                if (inpPhoneNumb.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("手机号不能为空!");
                    return;
                }
                if (inpPwd.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("注册手机号密码 - 不能为空!");
                    return;
                }
                if (inpCode.text == "")
                {
                    UIMgr.INS.OpenFloatTipsForm("短信验证码不能为空");
                    return;
                }

                // The arguments go as phone, code, password, which differs from the field order
                // above. A state-500 reply to this request clears all three fields in
                // OnWebRespSucc.
                WebUtility.Send_RegisteredLogin(inpPhoneNumb.text, inpCode.text, inpPwd.text, "");
            });

            view.tran_Register.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_Register.DOLocalMoveX(1500, 0.1f).OnComplete(() => {
                    OnClick_PhoneLogin(null);
                });
                
            });
        }
        

        /// <summary> 联网登陆进入 </summary>
        private void OnOnlineEnterGame(JsonData jsonData)
        {
            // Reads data.id and data.token from a state-200 reply; int.Parse throws if id is not
            // an integer string. GameMgr is initialized before the main form opens because
            // MainFormLogic.OnOpen reads GameMgr.INS.IsOnline and mPlayerInfo.UserId.
            GameMgr.INS.OnInit(int.Parse(jsonData["data"]["id"].ToString()), true);
            Global.UserToken = jsonData["data"]["token"].ToString();
            // The token is kept in Global for the running session and also saved through
            // GameUtility.
            GameUtility.SaveUserToken(Global.UserToken);
            // The main form is opened before this form is closed.
            UIMgr.INS.OpenUIForm(UIFormId.MainForm);
            UIMgr.INS.CloseUIForm(UIFormId.LaunchForm);
        }

        #region UI事件
        /// <summary> 微信登陆 </summary>
        private void OnClick_WeChatLogin(GameObject btnGo)
        {
            // No panel changes here; a WECHAT_LOGIN reply, when one arrives, is handled in
            // OnWebRespSucc.
            GameMgr.INS.CallWeChatAuth();
        }

        /// <summary> 手机登陆 </summary>
        private void OnClick_PhoneLogin(GameObject btnGo)
        {
            // Also the target of every sub-panel's close button, so it serves as the hub of the
            // phone path; it rewires the menu's four buttons on each call.
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            HideAllLoginPanel();

            view.tran_PhoneLogin.DOLocalMoveX(-1000, 0).OnComplete(() =>
            {
                view.tran_PhoneLogin.gameObject.SetActive(true);
                view.tran_PhoneLogin.DOLocalMoveX(133, 0.1f);
            });

            // Only the password button slides the menu out first; the code-login and register
            // buttons switch at once, and their Show methods hide the menu through
            // HideAllLoginPanel.
            view.tran_PhoneLogin.FindButton("btn_PwdLogin").AddListenerClick(() =>
            {
                view.tran_PhoneLogin.DOLocalMoveX(1500, 0.1f).OnComplete(() => {
                    ShowPwdLogin();
                });
                
            });


            view.tran_PhoneLogin.FindButton("btn_CodeLogin").AddListenerClick(() =>
            {
                ShowCodeLogin();
            });

            view.tran_PhoneLogin.FindButton("btn_Register").AddListenerClick(() =>
            {
                ShowRegister();
            });

            view.tran_PhoneLogin.FindButton("btn_Close").AddListenerClick(() =>
            {
                // Closing the menu goes back to the top login panel.
                HideAllLoginPanel();
                ShowLogin();
            });
        }

        /// <summary> 测试进入游戏 </summary>
        private void OnClick_TestEnterGame(GameObject btnGo)
        {
            GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
            // Offline entry: user id 0, online flag false and no token stored;
            // MainFormLogic.OnOpen then queries user info with id 0.
            GameMgr.INS.OnInit(0, false);
            UIMgr.INS.OpenUIForm(UIFormId.MainForm);
            UIMgr.INS.CloseUIForm(UIFormId.LaunchForm);
        }
        #endregion

        #region 事件监听
        /// <summary> Web提交操作成功 </summary>
        private void OnWebRespSucc(object sender, GameEventArgs e)
        {
            // The cast assumes every event on this id is a WebRequestEventArgs. int.Parse on state
            // throws if the reply's state is not an integer.
            WebRequestEventArgs evt = (WebRequestEventArgs)e;
            Log.Info("LaunchFormLogic: " + evt.WebReqEnum.ToString());
            JsonData jRespData = JsonMapper.ToObject(evt.RespData);
            int stateInt = int.Parse(jRespData["state"].ToString());
            // State 500 is checked first for every request type. A register failure clears the
            // register fields and then shows the server message; a token-refresh failure clears
            // the saved token and reveals the login panel with no tip; any other request only
            // shows the message.
            if (stateInt == 500)
            {
                // 注册时失败 - 清空缓存
                if (evt.WebReqEnum == WebRequestEnum.REGISTERED_LOGIN)
                {
                    view.tran_Register.FindInputField("inp_PhoneNumb").text = "";
                    view.tran_Register.FindInputField("inp_Pwd").text = "";
                    view.tran_Register.FindInputField("inp_Code").text = "";
                }
                else if (evt.WebReqEnum == WebRequestEnum.UPDATE_TOKEN)
                {
                    GameUtility.SaveUserToken("");
                    view.tran_Login.gameObject.SetActive(true);
                    return;
                }

                UIMgr.INS.OpenFloatTipsForm(jRespData["message"].ToString());
                return;
            }

            // The login branches act only on state 200; any state other than 200 or 500 is dropped
            // with no feedback.
            if (evt.WebReqEnum == WebRequestEnum.PHONE_LOGIN)
            {
                if (stateInt == 200)
                {
                    OnOnlineEnterGame(jRespData);
                }
            }
            else if(evt.WebReqEnum == WebRequestEnum.WECHAT_LOGIN)
            {
                if (stateInt == 200)
                {
                    OnOnlineEnterGame(jRespData);
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.REGISTERED_LOGIN)
            {
                if (stateInt == 200)
                {
                    OnOnlineEnterGame(jRespData);
                }
            }
            else if(evt.WebReqEnum == WebRequestEnum.UPDATE_TOKEN)
            {
                if(stateInt == 200)
                {
                    // The refreshed token replaces the saved and in-memory copies, and the
                    // user-info query with id 0 continues the auto-login chain.
                    string tokenTr = jRespData["data"]["token"].ToString();
                    GameUtility.SaveUserToken(tokenTr);
                    Global.UserToken = tokenTr;
                    WebUtility.Send_QueryUserInfo(0);
                }
            }
            else if (evt.WebReqEnum == WebRequestEnum.GET_USER_INFO)
            {
                // This branch checks only whether data is null, not the state; null data is
                // handled like a failed token refresh.
                if(jRespData["data"] == null)
                {
                    GameUtility.SaveUserToken("");
                    view.tran_Login.gameObject.SetActive(true);
                    return;
                }
                UIMgr.INS.OpenUIForm(UIFormId.MainForm);
                UIMgr.INS.CloseUIForm(UIFormId.LaunchForm);
            }
        }
        #endregion
    }
}
