/*
 * Runs a player profile form: on open it asks the server for fresh user data, hooks five button
 * handlers and one UI notify event, fills the profile fields from GameMgr's cached player info and
 * shows the main panel. The exchange flow goes from the main panel to the apply panel and then to
 * the record panel. These panels slide horizontally with DOTween between x = -1200, 0 and 1200.
 * Server replies for records, exchange rules, condition checks, password, identity and invite code
 * come back through OnRespUINotifyMsgEvent, which builds rows and buttons. Cloned rows are tracked
 * in two lists so they can be destroyed before the next fill, and OnClose removes exactly the
 * handlers OnOpen added.
 */
using DG.Tweening;
using GameFramework.Event;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    /// <summary>
    /// Form logic on top of UGuiForm; the view wrapper is created once in OnInit and reused on each
    /// open, so panel state and tweens carry over between opens.
    /// </summary>
    public class PlayerInfoFormLogic : UGuiForm
    {
        /// <summary>
        /// Clones of the Item_Record template made by UpdateExchaneRecordDisplay; they are
        /// destroyed and the list cleared once the record panel's closing slide completes, so the
        /// next visit starts empty.
        /// </summary>
        private List<Transform> ExchangeRecordItems = new List<Transform>();
        /// <summary>
        /// Condition rows cloned from tran_ItemRulePrefab; OnUpdateExchangeConditionCheck destroys
        /// and clears them on each call, including a call with null data.
        /// </summary>
        private List<Transform> ExchangeConditionItems = new List<Transform>();

        /// <summary>
        /// Assigned in OnInit from this form's transform; each other method reads panels, buttons
        /// and texts through it.
        /// </summary>
        private PlayerInfoFormView view;
        /// <summary>
        /// Fallback head image used by OnUpdateUserInfo when the player info carries no head
        /// sprite.
        /// </summary>
        public Sprite defaultHead;

        /// <summary>
        /// Duration in seconds of every panel slide.
        /// </summary>
        private const float UI_MOVE_DURATION = 0.15f;

        #region UIForm生命周期
        /// <summary>
        /// The base class runs first, then the view is built, so later lifecycle calls can rely on
        /// it.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            view = new PlayerInfoFormView(transform);
        }

        /// <summary>
        /// Opening order matters: the server query goes out first, but the fields below are filled
        /// from the values already cached in mPlayerInfo, not from the reply.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            //更新个人信息
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo != null)
                WebUtility.Send_QueryUserInfo(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId);

            // Each += here is paired with a -= in OnClose; if one pair goes missing, reopening the
            // form adds a second handler and one click runs it twice.
            UIEventTrigger.Get(view.btn_BindPhone.gameObject).CLICK_EVENT += this.OnClick_BindPhone;
            UIEventTrigger.Get(view.btn_RevisePwd.gameObject).CLICK_EVENT += this.OnClick_RevisePwd;
            UIEventTrigger.Get(view.btn_SetInviteCode.gameObject).CLICK_EVENT += this.OnClick_SetInviteCode;
            UIEventTrigger.Get(view.btn_InviteCode.gameObject).CLICK_EVENT += this.OnClick_InviteCode;
            UIEventTrigger.Get(view.btn_Agreement.gameObject).CLICK_EVENT += this.OnClick_Agreement;

            // Exchange, password, identity and invite-code replies all arrive through this single
            // subscription.
            GameEntry.Event.Subscribe(UINotifyEventArgs.EventId, OnRespUINotifyMsgEvent);

            // The rule template stays hidden, so only the activated clones under
            // tran_ItemRuleGroup are visible.
            view.tran_ItemRulePrefab.gameObject.SetActive(false);
            OnUpdateUserInfo();
            // Called without animation, so every sub-panel is hidden first and the main panel
            // appears at once.
            OnShowMainPanel();
        }

        /// <summary>
        /// Mirrors OnOpen: the same five click handlers and the notify subscription are removed, so
        /// a closed form no longer reacts to server replies.
        /// </summary>
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            UIEventTrigger.Get(view.btn_BindPhone.gameObject).CLICK_EVENT -= this.OnClick_BindPhone;
            UIEventTrigger.Get(view.btn_RevisePwd.gameObject).CLICK_EVENT -= this.OnClick_RevisePwd;
            UIEventTrigger.Get(view.btn_SetInviteCode.gameObject).CLICK_EVENT -= this.OnClick_SetInviteCode;
            UIEventTrigger.Get(view.btn_InviteCode.gameObject).CLICK_EVENT -= this.OnClick_InviteCode;
            UIEventTrigger.Get(view.btn_Agreement.gameObject).CLICK_EVENT -= this.OnClick_Agreement;
            GameEntry.Event.Unsubscribe(UINotifyEventArgs.EventId, OnRespUINotifyMsgEvent);
        }
        #endregion //UIForm生命周期

        /// <summary>
        /// Copies the cached player info into the main panel's texts; numbers such as Gold and
        /// ExchangeMoneys are shown with their default ToString form.
        /// </summary>
        private void OnUpdateUserInfo()
        {
            // A missing head sprite falls back to defaultHead instead of keeping whatever sprite
            // the image held before.
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.HeadSprite != null)
            {
                view.img_Head.sprite = MonoSingleton<GameMgr>.INS.mPlayerInfo.HeadSprite;
            }
            else
            {
                view.img_Head.sprite = defaultHead;
            }

            view.txt_PhoneNumber.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.PhoneNumber;
            view.txt_AppVersion.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.AppVersion;
            view.txt_Name.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.UserName;
            view.txt_Gold.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.Gold.ToString();
            view.txt_Balance.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.ExchangeMoneys.ToString();
            view.txt_InviteCount.text = "邀请人数: " + MonoSingleton<GameMgr>.INS.mPlayerInfo.InviteCount.ToString();
            view.txt_InviteCode.text = MonoSingleton<GameMgr>.INS.mPlayerInfo.FillInInviteCode;

            // An empty open id selects the first label and hides the WeChat icon; any other value
            // selects the second label and shows it, so label and icon always change together.
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.WeChatOpenId == "")
            {
                view.tran_MainPanel.FindText("txtContent").text = "未绑定微信";
                view.tran_MainPanel.FindTran("imgWeChat").gameObject.SetActive(false);
            }
            else
            {
                view.tran_MainPanel.FindText("txtContent").text = "已绑定微信";
                view.tran_MainPanel.FindTran("imgWeChat").gameObject.SetActive(true);
            }

            //修改分享入口是否显示
            view.tran_MainPanel.FindTran("item_InviteCode").gameObject.SetActive(MonoSingleton<GameMgr>.INS.mPlayerInfo.IsOpenShareFunc);

            // The exchange entry is shown only when IsOpenExchangeFunc is set; without it this
            // panel offers no way into the apply-exchange flow.
            view.tran_MainPanel.FindTran("btn_ApplyExchange").gameObject.SetActive(MonoSingleton<GameMgr>.INS.mPlayerInfo.IsOpenExchangeFunc);
        }

        /// <summary>
        /// Deactivates all eight panels; only the non-animated branch of OnShowMainPanel calls it,
        /// so the animated return leaves the other panels to their own slides.
        /// </summary>
        private void HideAllPanel()
        {
            view.tran_MainPanel.gameObject.SetActive(false);
            view.tran_ApplyExchange.gameObject.SetActive(false);
            view.tran_ExchaneRecord.gameObject.SetActive(false);

            view.tran_BindPhone.gameObject.SetActive(false);
            view.tran_Certification.gameObject.SetActive(false);
            view.tran_RevisePwd.gameObject.SetActive(false);
            view.tran_InviteCode.gameObject.SetActive(false);
            view.tran_UserAgreement.gameObject.SetActive(false);
        }

        #region 主功能界面
        /// <summary>
        /// Shows the main panel in one of two ways and binds its five buttons on each call; the
        /// animated mode is used when coming back from the apply panel, the plain mode on open.
        /// </summary>
        private void OnShowMainPanel(bool isPlayAnim = false)
        {
            if (isPlayAnim)
            {
                // A zero-duration tween puts the panel at x = 1200, off to the right; its
                // OnComplete then activates the panel and slides it to 0, so it enters from the
                // right.
                view.tran_MainPanel.DOLocalMoveX(1200, 0).OnComplete(() =>
                {
                    view.tran_MainPanel.gameObject.SetActive(true);
                    view.tran_MainPanel.DOLocalMoveX(0, UI_MOVE_DURATION);
                });
            }
            else
            {
                HideAllPanel();
                view.tran_MainPanel.gameObject.SetActive(true);
            }

            // Requests the cash rules, slides the main panel out to x = 1200 and brings the apply
            // panel in from -1200 (isLeftIn is true); the amount buttons are filled later, when
            // NOTIFY_EXCHANGE_CASH_RULE arrives.
            view.tran_MainPanel.FindButton("btn_ApplyExchange").AddListenerClick(() =>
            {
                WebUtility.Send_GetExchangeCashRule();

                view.tran_MainPanel.DOLocalMoveX(1200, UI_MOVE_DURATION);
                OnShowApplyExchange(true);
            });


            view.tran_MainPanel.FindButton("btn_BindWeChat").AddListenerClick(() =>
            {
                // The auth code binds rather than signs in only when this flag is set.
                MonoSingleton<GameMgr>.INS.IsBindWeChat = true;
                MonoSingleton<GameMgr>.INS.CallWeChatAuth();
            });

            view.tran_MainPanel.FindButton("btn_Certification").AddListenerClick(() =>
            {
                OnShowCertification();
            });

            // The saved token is cleared before the logout request is sent, so the next start does
            // not reuse this login.
            view.tran_MainPanel.FindButton("btn_ExitLogin").AddListenerClick(() =>
            {
                GameUtility.SaveUserToken("");

                //发送Web消息
                WebUtility.Send_LoginOut();
            });

            // Closing goes through UIMgr with this form's id instead of just hiding a panel.
            view.tran_MainPanel.FindButton("btn_Close").AddListenerClick(() =>
            {
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.PlayerInfoForm);
            });
        }
        #endregion //主功能界面

        #region 申请兑换界面
        /// <summary>
        /// Slides the apply panel in from the side chosen by isLeftIn, shows the cached balance and
        /// binds the panel's two buttons.
        /// </summary>
        private void OnShowApplyExchange(bool isLeftIn = true)
        {
            int xMoveStartPos = -1200;
            if (isLeftIn == false) xMoveStartPos = 1200;
            // isLeftIn picks the entry side: true starts at -1200, false at 1200, and the panel
            // then slides to 0 over UI_MOVE_DURATION seconds.
            view.tran_ApplyExchange.DOLocalMoveX(xMoveStartPos, 0).OnComplete(() =>
            {
                view.tran_ApplyExchange.gameObject.SetActive(true);
                view.tran_ApplyExchange.DOLocalMoveX(0, UI_MOVE_DURATION);
            });

            // The balance is read when the panel is shown; a balance that changes while the panel
            // stays open does not update this text.
            view.tran_ApplyExchange.FindText("txt_ExchangeMoney").text = MonoSingleton<GameMgr>.INS.mPlayerInfo.ExchangeMoneys.ToString();

            // Opens the record panel, which enters from -1200, while this panel slides out to
            // +1200, so the content moves left to right.
            view.tran_ApplyExchange.FindButton("btn_ApplyExchange").AddListenerClick(() =>
            {
                OnShowExchaneRecord();
                view.tran_ApplyExchange.DOLocalMoveX(1200, UI_MOVE_DURATION);
            });
            // Reverses the entry: the main panel comes back from +1200 while this panel leaves
            // toward -1200.
            view.tran_ApplyExchange.FindButton("btn_Close").AddListenerClick(() =>
            {
                OnShowMainPanel(true);
                view.tran_ApplyExchange.DOLocalMoveX(-1200, UI_MOVE_DURATION);
            });
        }
        #endregion //申请兑换界面

        #region 兑换记录界面
        /// <summary>
        /// Requests the records, hides the row template and slides the panel in from -1200; rows
        /// are added later, when NOTIFY_EXCHANGE_CASH_RECORD arrives.
        /// </summary>
        private void OnShowExchaneRecord()
        {
            WebUtility.Send_GetExchangeCashRecord(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId);
            // Hides the template so it is never shown next to its clones.
            view.tran_ExchaneRecord.FindTran("Item_Record").gameObject.SetActive(false);
            view.tran_ExchaneRecord.DOLocalMoveX(-1200, 0).OnComplete(() =>
            {
                view.tran_ExchaneRecord.gameObject.SetActive(true);
                view.tran_ExchaneRecord.DOLocalMoveX(0, UI_MOVE_DURATION);
            });

            // Rows are destroyed inside OnComplete, after the slide to -1200 ends, so they stay
            // visible while the panel moves; the apply panel meanwhile re-enters from +1200
            // because isLeftIn is false.
            view.tran_ExchaneRecord.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_ExchaneRecord.DOLocalMoveX(-1200, UI_MOVE_DURATION).OnComplete(() =>
                {
                    foreach (var tran in ExchangeRecordItems)
                    {
                        UnityEngine.Object.Destroy(tran.gameObject);
                    }
                    ExchangeRecordItems.Clear();
                });
                OnShowApplyExchange(false);
            });
        }

        /// <summary>
        /// Expects a JSON array; each element becomes one clone of Item_Record under
        /// tran_RecordParent with date, state and money, and an empty array returns before any
        /// lookup.
        /// </summary>
        private void UpdateExchaneRecordDisplay(JsonData jsonData)
        {
            if (jsonData.Count <= 0) return;

            Transform recordItem = view.tran_ExchaneRecord.FindTran("Item_Record");
            Transform tranParent = view.tran_ExchaneRecord.FindTran("tran_RecordParent");

            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData tempData = jsonData[i];
                Transform tempRecordItem = GameObject.Instantiate(recordItem, tranParent);
                tempRecordItem.FindText("txt_Time").text = tempData["date"].ToString();

                // A state of "1" shows title and time and hides the tips text; any other value,
                // such as "0", shows only the tips. The date and money texts are set in both
                // cases.
                if (tempData["state"].ToString() == "1")
                {
                    tempRecordItem.FindText("txt_Tips").gameObject.SetActive(false);
                    tempRecordItem.FindText("txt_Title").gameObject.SetActive(true);
                    tempRecordItem.FindText("txt_Time").gameObject.SetActive(true);
                }
                else
                {
                    tempRecordItem.FindText("txt_Tips").gameObject.SetActive(true);
                    tempRecordItem.FindText("txt_Title").gameObject.SetActive(false);
                    tempRecordItem.FindText("txt_Time").gameObject.SetActive(false);
                }

                // The amount gets a plus sign in front and a currency suffix after it; for
                // example, money 10 becomes "+10" followed by the suffix.
                tempRecordItem.FindText("txt_Money").text = "+" + tempData["money"].ToString() + "元";

                tempRecordItem.gameObject.SetActive(true);
                ExchangeRecordItems.Add(tempRecordItem);
            }
        }
        #endregion //兑换记录界面

        #region 兑换按钮及其条件
        /// <summary>
        /// Works in two modes: with rule data it hides the five fixed slots and fills one slot per
        /// rule; with null it makes all five slots clickable again and clears the condition rows.
        /// </summary>
        private void OnUpdateExchangeButtonStatus(JsonData jsonData = null)
        {
            if (jsonData == null)
            {
                for (int i = 0; i < 5; i++)
                {
                    view.tran_ApplyExchange.FindButton("btn_ApplyMoney_" + i).interactable = true;
                }
                // With null data this call only destroys the old condition rows and returns.
                OnUpdateExchangeConditionCheck();
                return;
            }

            // All five slots are hidden first, so slots without a matching rule stay hidden; for
            // example, three rules leave slots 3 and 4 hidden.
            for (int i = 0; i < 5; i++)
            {
                view.tran_ApplyExchange.FindButton("btn_ApplyMoney_" + i).gameObject.SetActive(false);
            }

            for (int i = 0; i < jsonData.Count; i++)
            {
                var tempData = jsonData[i];

                string money = tempData["money"].ToString();
                // exchangeId and btn_ApplyMoney are declared inside the loop body, so each click
                // closure captures its own rule id and its own button.
                int exchangeId = int.Parse(tempData["id"].ToString());

                Button btn_ApplyMoney = view.tran_ApplyExchange.FindButton("btn_ApplyMoney_" + i);
                btn_ApplyMoney.transform.FindText("Text").text = money + "元";
                btn_ApplyMoney.interactable = true;
                // The order in this click matters: the condition check is requested, then all
                // slots are reset and old rows cleared, then only this button is disabled.
                // Clicking slot 2 leaves slots 0, 1, 3 and 4 clickable and slot 2 not, which marks
                // the current choice.
                btn_ApplyMoney.AddListenerClick(() =>
                {
                    WebUtility.Send_ExchangeConditionCheck(exchangeId);
                    OnUpdateExchangeButtonStatus();
                    btn_ApplyMoney.interactable = false;
                });

                btn_ApplyMoney.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Clears the previous condition rows first, then, given a check reply, builds one row per
        /// taskPrompt entry and enables the exchange button only if the balance and all conditions
        /// allow it.
        /// </summary>
        private void OnUpdateExchangeConditionCheck(JsonData jsonData = null)
        {
            foreach (var tran in ExchangeConditionItems)
            {
                UnityEngine.Object.Destroy(tran.gameObject);
            }
            ExchangeConditionItems.Clear();

            if (jsonData == null) return;
            bool isCanExchange = true;
            // int.Parse and double.Parse throw a FormatException if the reply's id or money is not
            // numeric text.
            int exchangeId = int.Parse(jsonData["id"].ToString());
            double moeny = double.Parse(jsonData["money"].ToString());

            for (int i = 0; i < jsonData["taskPrompt"].Count; i++)
            {
                var tempData = jsonData["taskPrompt"][i];

                Transform tempItemRule = GameObject.Instantiate(view.tran_ItemRulePrefab, view.tran_ItemRuleGroup);
                tempItemRule.FindTran("img_Finish").gameObject.SetActive(false);
                tempItemRule.FindTran("img_Undone").gameObject.SetActive(false);

                tempItemRule.FindText("txt_Condition").text = tempData["desc"].ToString();

                // bool.Parse accepts "true" or "false" in any letter case and throws on any other
                // text.
                bool hasDone = bool.Parse(tempData["hasDone"].ToString());

                if (hasDone)
                {
                    tempItemRule.FindTran("img_Finish").gameObject.SetActive(true);
                }
                else
                {
                    tempItemRule.FindTran("img_Undone").gameObject.SetActive(true);
                }

                // isCanExchange starts true and can only turn false; for example, conditions done
                // as [true, false, true] end with false, so one unfinished condition blocks the
                // exchange.
                if (hasDone == false)
                {
                    isCanExchange = hasDone;
                }

                tempItemRule.gameObject.SetActive(true);

                ExchangeConditionItems.Add(tempItemRule);
            }

            // The button is disabled before both checks, so each early exit leaves it disabled.
            view.tran_ApplyExchange.FindButton("btn_Exchange").interactable = false;

            // Not enough balance ends here after the rows are built; for example, a balance of 5
            // against money 10 shows the conditions but keeps the button disabled.
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.ExchangeMoneys < moeny)
            {
                return;
            }

            if (isCanExchange)
            {
                view.tran_ApplyExchange.FindButton("btn_Exchange").interactable = isCanExchange;

                // The click sends the rule id captured from this check reply together with the
                // user id.
                view.tran_ApplyExchange.FindButton("btn_Exchange").AddListenerClick(() =>
                {
                    WebUtility.Send_ApplyExchange(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId, exchangeId);
                });
            }
        }
        #endregion //兑换按钮及其条件

        #region 邀请码界面
        /// <summary>
        /// Opens the invite-code panel only while FillInInviteCode still holds its placeholder
        /// text; once a code is set, the click does nothing.
        /// </summary>
        private void OnShowSetInviteCode()
        {
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.FillInInviteCode != "未填写") return;

            view.tran_InviteCode.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_InviteCode.gameObject.SetActive(false);
            });

            var inpInviteCode = view.tran_InviteCode.FindInputField("inp_InviteCode");
            // The input is cleared on each open, so an earlier attempt does not stay in the field.
            inpInviteCode.text = "";

            view.tran_InviteCode.FindButton("btn_Confirm").AddListenerClick(() =>
            {
                if (inpInviteCode.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("邀请码不能为空!");
                    return;
                }
                // The server's result comes back as NOTIFY_SET_INVITE_CODE_SUCC or
                // NOTIFY_SET_INVITE_CODE_FAILL in OnRespUINotifyMsgEvent.
                WebUtility.Send_SetInviteCode(inpInviteCode.text);
            });

            view.tran_InviteCode.gameObject.SetActive(true);
        }
        #endregion //邀请码界面

        #region 修改密码界面
        /// <summary>
        /// Resets the three inputs, restores the verify-code button label from the shared
        /// countdown, binds the buttons and shows the panel.
        /// </summary>
        private void OnShowRevisePwd()
        {
            view.tran_RevisePwd.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_RevisePwd.gameObject.SetActive(false);
            });

            var inpPhoneNumb = view.tran_RevisePwd.FindInputField("inp_PhoneNumb");
            var inpVerifyCode = view.tran_RevisePwd.FindInputField("inp_VerifyCode");
            var inpNewPwd = view.tran_RevisePwd.FindInputField("inp_NewPwd");

            inpPhoneNumb.text = "";
            inpVerifyCode.text = "";
            inpNewPwd.text = "";

            Button btnGetVerifyCode = view.tran_RevisePwd.FindButton("btn_GetVerifyCode");

            // The countdown is kept in CountDownUtility, not in this panel, so reopening the panel
            // partway through shows the seconds still left.
            float timer = MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.SET_NEW_PWD);
            // -100 means no countdown is running; any other value is shown as the seconds left
            // before a retry.
            if (timer == -100f)
            {
                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
            }
            else
            {
                btnGetVerifyCode.transform.FindText("").text = string.Format("({0}s后重试)", timer);
            }

            btnGetVerifyCode.AddListenerClick(delegate ()
            {
                // The request and the 60-second countdown only start while no countdown runs.
                if (MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.SET_NEW_PWD) == -100f)
                {
                    if (inpPhoneNumb.text == "")
                    {
                        MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("手机号不能为空!");
                        return;
                    }

                    WebUtility.Send_ReqVerifyCode(inpPhoneNumb.text);
                    // The callback rewrites the button label on each tick; for example, a start of
                    // 60 shows the 60-second retry text, and at 0 or below the label goes back to
                    // its default text.
                    MonoSingleton<CountDownUtility>.INS.StartCountDown(CountDownEnum.SET_NEW_PWD, 60,
                        delegate (float valueTimer)
                        {
                            if (valueTimer <= 0)
                            {
                                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
                                return;
                            }
                            btnGetVerifyCode.transform.FindText("").text = string.Format("({0}s后重试)", valueTimer);
                        });
                }
            });

            // The fields are checked in order (phone, code, new password), and the first empty one
            // shows a tip and stops; the request then sends the new password and the code, and
            // success arrives as REVISE_PWD_SUCC.
            view.tran_RevisePwd.FindButton("btn_ConfirmNewPwd").AddListenerClick(() =>
            {
                if (inpPhoneNumb.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("手机号码不能为空!");
                    return;
                }
                if (inpVerifyCode.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("短信验证码不能为空!");
                    return;
                }
                if (inpNewPwd.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("新密码不能为空!");
                    return;
                }

                WebUtility.Send_RevisePwd(inpNewPwd.text, inpVerifyCode.text);
            });

            view.tran_RevisePwd.gameObject.SetActive(true);
        }
        #endregion //修改密码界面

        #region 实名认证界面
        /// <summary>
        /// Returns at once for a player whose Certification is already true, so the panel does not
        /// open again.
        /// </summary>
        private void OnShowCertification()
        {
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.Certification == true)
                return;

            view.tran_Certification.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_Certification.gameObject.SetActive(false);
            });

            var inp_RealName = view.tran_Certification.FindInputField("inp_RealName");
            var inp_VerifyCode = view.tran_Certification.FindInputField("inp_VerifyCode");
            inp_RealName.text = "";
            inp_VerifyCode.text = "";

            // Both inputs must be non-empty; their texts go to Send_BindRealIdentity in field
            // order, and success arrives as REAL_NAME_SUCC.
            view.tran_Certification.FindButton("btn_ConfirmIdentity").AddListenerClick(() =>
            {
                if (inp_RealName.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("请输入真实姓名");
                    return;
                }

                if (inp_VerifyCode.text == "")
                {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("请输入真实身份证ID");
                    return;
                }

                WebUtility.Send_BindRealIdentity(inp_RealName.text, inp_VerifyCode.text);
            });

            view.tran_Certification.gameObject.SetActive(true);
        }
        #endregion //实名认证界面

        #region 绑定手机号界面
        /// <summary>
        /// Works like the password panel but uses its own countdown key, so a running password
        /// countdown does not block a bind-phone request.
        /// </summary>
        private void OnShowBindPhone()
        {
            view.tran_BindPhone.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_BindPhone.gameObject.SetActive(false);
            });

            var inp_Phone = view.tran_BindPhone.FindInputField("inp_Phone");
            var inp_VerifyCode = view.tran_BindPhone.FindInputField("inp_VerifyCode");
            inp_Phone.text = "";
            inp_VerifyCode.text = "";

            Button btnGetVerifyCode = view.tran_BindPhone.FindButton("btn_GetVerifyCode");
            float timer = MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.SET_BIND_PHONE_CODE);
            if (timer == -100f)
            {
                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
            }
            else
            {
                btnGetVerifyCode.transform.FindText("").text = string.Format("({0}s后重试)", timer);
            }

            btnGetVerifyCode.AddListenerClick(delegate ()
            {
                if (MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.SET_BIND_PHONE_CODE) == -100f)
                {
                    if (inp_Phone.text == "")
                    {
                        MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("手机号不能为空!");
                        return;
                    }

                    WebUtility.Send_ReqVerifyCode(inp_Phone.text);
                    MonoSingleton<CountDownUtility>.INS.StartCountDown(CountDownEnum.SET_BIND_PHONE_CODE, 60,
                        delegate (float valueTimer)
                        {
                            if (valueTimer <= 0)
                            {
                                btnGetVerifyCode.transform.FindText("").text = "获取验证码";
                                return;
                            }
                            btnGetVerifyCode.transform.FindText("").text = string.Format("({0}s后重试)", valueTimer);
                        });
                }
            });

            // The request is sent only when the phone field is non-empty, and the code text is
            // passed as entered; an empty phone gives no tip here.
            view.tran_BindPhone.FindButton("btn_ConfirmBindPhone").AddListenerClick(() =>
            {
                if (inp_Phone.text != "")
                {
                    WebUtility.Send_BindPhone(inp_Phone.text, inp_VerifyCode.text);
                }
            });

            view.tran_BindPhone.gameObject.SetActive(true);
        }
        #endregion //绑定手机号界面

        #region UI事件
        /// <summary>
        /// Opens the bind panel only while PhoneNumber still holds its placeholder text; once a
        /// number is bound, the click is ignored.
        /// </summary>
        private void OnClick_BindPhone(GameObject btnGo)
        {
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.PhoneNumber != "未绑定")
                return;

            OnShowBindPhone();
        }

        private void OnClick_SetInviteCode(GameObject btnGo)
        {
            OnShowSetInviteCode();
        }

        private void OnClick_RevisePwd(GameObject btnGo)
        {
            OnShowRevisePwd();
        }

        /// <summary>
        /// Opens a separate ADForm instead of a panel inside this form.
        /// </summary>
        private void OnClick_InviteCode(GameObject btnGo)
        {
            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.ADForm);
        }

        /// <summary>
        /// Shows the agreement panel and binds its close button on each click.
        /// </summary>
        private void OnClick_Agreement(GameObject btnGo)
        {
            view.tran_UserAgreement.gameObject.SetActive(true);
            view.tran_UserAgreement.FindButton("btn_Close").AddListenerClick(() =>
            {
                view.tran_UserAgreement.gameObject.SetActive(false);
            });
        }
        #endregion //UI事件


        #region 消息处理
        /// <summary>
        /// Each event kind is tested in its own if, and one notification matches at most one
        /// branch; the JSON payloads are cast from CustomData and passed to the builders above.
        /// </summary>
        private void OnRespUINotifyMsgEvent(object sender, GameEventArgs e)
        {
            UINotifyEventArgs ne = (UINotifyEventArgs)e;
            if (ne.mUINotifyEvent == UINotifyEvent.REAL_NAME_SUCC)
            {
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(ne.NotifyMsg);
                view.tran_Certification.gameObject.SetActive(false);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.REVISE_PWD_SUCC)
            {
                view.tran_RevisePwd.gameObject.SetActive(false);
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(ne.NotifyMsg);
                // After a password change, every form is closed and the launch form opened, so the
                // user goes back to the start screen.
                MonoSingleton<UIMgr>.INS.CloseAllUIForm();
                MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.LaunchForm);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.NOTIFY_EXCHANGE_CASH_RECORD)
            {
                UpdateExchaneRecordDisplay((JsonData)ne.CustomData);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.NOTIFY_EXCHANGE_CASH_RULE)
            {
                OnUpdateExchangeButtonStatus((JsonData)ne.CustomData);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.NOTIFY_EXCHANGE_CASH_RULE_CHECK)
            {
                OnUpdateExchangeConditionCheck((JsonData)ne.CustomData);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.NOTIFY_SET_INVITE_CODE_FAILL)
            {
                // On failure the input is cleared and the panel stays open, so the user can enter
                // another code.
                view.tran_InviteCode.FindInputField("inp_InviteCode").text = "";
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(ne.NotifyMsg);
            }

            if (ne.mUINotifyEvent == UINotifyEvent.NOTIFY_SET_INVITE_CODE_SUCC)
            {
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(ne.NotifyMsg);
                view.tran_InviteCode.gameObject.SetActive(false);
            }
        }
        #endregion //消息处理
    }
}
