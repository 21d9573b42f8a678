/*
 * Builds the daily task list from a server reply. Opening the form subscribes to web responses and
 * UI notices, then queries the task rules for the current user. When a DAILY_TASK_RULE reply with
 * state 200 arrives, OnShowTaskContent destroys the previous rows and clones one row per task from
 * a template, choosing which of four buttons to show. Row buttons send claim, invite-code or
 * rewarded-ad requests. The ad path stores the clicked button in btn_ShowAD so that the later
 * reward notice can drive its 10 second countdown label. Closing the form removes both
 * subscriptions.
 */
using GameFramework.Event;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace ValneVio {
    public class DailyTaskFromLogic : UGuiForm {
        DailyTaskFromView view;
        //key --- taskId value --- 描述文本
        private Dictionary<int, string> dicDailyTask;
        /// <summary>
        /// Rows created by the last OnShowTaskContent call, kept so the next reply can destroy them
        /// before rebuilding.
        /// </summary>
        private List<Transform> itemTaskObjList;

        /// <summary>
        /// The ad button clicked most recently; it is cleared on open and read by the countdown
        /// callback in OnRespUINotifyMsgEvent.
        /// </summary>
        private UnityEngine.UI.Button btn_ShowAD;
        public DailyTaskFromLogic() {
            this.dicDailyTask = new Dictionary<int, string>() {
                //新关卡3星
                { 1001,"关卡3星1次 (限新关卡)"},
                { 1002,"关卡3星2次 (限新关卡)"},
                { 1003,"关卡3星3次 (限新关卡)"},
                { 1004,"关卡3星4次 (限新关卡)"},
                { 1005,"关卡3星5次 (限新关卡)"},
                { 1006,"关卡3星6次 (限新关卡)"},
                { 1007,"关卡3星7次 (限新关卡)"},
                { 1008,"关卡3星8次 (限新关卡)"},
                { 1009,"关卡3星9次 (限新关卡)"},
                { 1010,"关卡3星10次 (限新关卡)"},
                { 1011,"关卡3星11次 (限新关卡)"},
                { 1012,"关卡3星12次 (限新关卡)"},
                { 1013,"关卡3星13次 (限新关卡)"},
                { 1014,"关卡3星14次 (限新关卡)"},
                { 1015,"关卡3星15次 (限新关卡)"},
            };
            this.itemTaskObjList = new List<Transform>();
        }

        protected override void OnInit(object userData) {
            base.OnInit(userData);
            // The view is built once per form instance in OnInit, so every later open reuses the
            // same view references.
            view = new DailyTaskFromView(transform);
        }

        protected override void OnOpen(object userData) {
            base.OnOpen(userData);
            btn_ShowAD = null;
            //添加事件
            UIEventTrigger.Get(view.btn_Close.gameObject).CLICK_EVENT += OnClick_Close;
            // Both handlers are subscribed before the query is sent, so the reply handler is
            // already in place. OnClose removes the same two handlers.
            GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
            GameEntry.Event.Subscribe(UINotifyEventArgs.EventId, OnRespUINotifyMsgEvent);
            //请求任务
            WebUtility.Send_QueryTaskRule(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId);
            // The invite code panel starts hidden on each open, and OnShowSetInviteCode is where
            // it gets shown.
            view.tran_InviteCode.gameObject.SetActive(false);
        }
        protected override void OnClose(bool isShutdown, object userData) {
            base.OnClose(isShutdown, userData);
            //移除事件
            UIEventTrigger.Get(view.btn_Close.gameObject).CLICK_EVENT -= OnClick_Close;
            GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, OnWebRespSucc);
            GameEntry.Event.Unsubscribe(UINotifyEventArgs.EventId, OnRespUINotifyMsgEvent);
        }
        #region ui surface event
        private void OnClick_Close(GameObject btnGo) {
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DailyTaskFrom);
        }
        #endregion



        /// <summary>
        /// 向View显示下发的任务信息
        /// </summary>
        /// <param name="jsonData"></param>
        private void OnShowTaskContent(JsonData jsonData) {
            // The template row stays hidden, and each clone is activated only after its buttons
            // are configured.
            view.prefab_ItemTask.gameObject.SetActive(false);
            //清除原本item
            foreach (var go in itemTaskObjList) {
                Destroy(go.gameObject);
            }
            itemTaskObjList.Clear();

            // Each entry of data becomes one row, so an empty data array leaves the list empty
            // once the old rows are destroyed.
            for (int i = 0; i < jsonData["data"].Count; i++) {
                JsonData itemJsonData = jsonData["data"][i];
                // id, finishNum and number fall back to -1, 0 and 0 when their entry is null.
                // hasReward and type are parsed without a check and must be present.
                int taskId = -1;
                if (itemJsonData["id"] != null) {
                    taskId = int.Parse(itemJsonData["id"].ToString());
                }

                int finishNum = 0;
                if (itemJsonData["finishNum"] != null) {
                    finishNum = int.Parse(itemJsonData["finishNum"].ToString());
                }

                int totalCount = 0;
                if (itemJsonData["number"] != null) {
                    totalCount = int.Parse(itemJsonData["number"].ToString());
                }

                // taskId and itemJsonData are declared inside the loop, so each row's click
                // closures capture that row's own values.
                var itemTask = Instantiate(view.prefab_ItemTask, view.tran_Group);
                itemTask.FindText("txt_Title").text = itemJsonData["prompt"].ToString();
                itemTask.FindText("txt_RewardGold").text = " x " + itemJsonData["rewardGold"].ToString();

                int receiveState = int.Parse(itemJsonData["hasReward"].ToString());
                int opearType = int.Parse(itemJsonData["type"].ToString());
                int adState = 0;
                if (itemJsonData["canViewAds"] != null && itemJsonData["canViewAds"].ToString() != "") {
                    adState = int.Parse(itemJsonData["canViewAds"].ToString());
                }

                //设置界面逻辑
                itemTask.FindButton("btn_Receive").gameObject.SetActive(false);
                itemTask.FindButton("btn_ShowAD").gameObject.SetActive(false);
                itemTask.FindButton("btn_HasReceive").gameObject.SetActive(false);
                itemTask.FindButton("btn_SetInviteCode").gameObject.SetActive(false);
                // Invite tasks are recognised by an isInvite entry and skip the progress logic. If
                // hasNoInviteFriend is 2, an enabled claim button sends rewardGold. If it is 1,
                // the enter-code button shows. Any other value leaves all four buttons hidden.
                if (itemJsonData["isInvite"] != null) {
                    //任务是：填写邀请码任务
                    int hasFillInInviteCode = int.Parse(itemJsonData["hasNoInviteFriend"].ToString());
                    if (hasFillInInviteCode == 2) {
                        itemTask.FindButton("btn_Receive").interactable = true;
                        //领取填写邀请码奖励
                        itemTask.FindButton("btn_Receive").AddListenerClick(() => {
                            WebUtility.Send_ReceiveSetInviteCodeAward(int.Parse(itemJsonData["rewardGold"].ToString()));
                        });
                        itemTask.FindButton("btn_Receive").gameObject.SetActive(true);
                    } else if (hasFillInInviteCode == 1) {
                        itemTask.FindButton("btn_SetInviteCode").AddListenerClick(() => {
                            OnShowSetInviteCode();
                        });
                        itemTask.FindButton("btn_SetInviteCode").gameObject.SetActive(true);
                    }
                    itemTask.gameObject.SetActive(true);
                    itemTaskObjList.Add(itemTask.transform);
                    continue; //continue是 走下一个循环
                }
                // With both counts missing, 0 >= 0 counts as reached. A reached task shows the
                // claim button when hasReward is 2 and the already-claimed button when it is 1.
                if (finishNum >= totalCount) {
                    //任务进度到达，判断领取状态
                    if (receiveState == 2) {
                        //未领取
                        itemTask.FindButton("btn_Receive").gameObject.SetActive(true);
                        itemTask.FindButton("btn_Receive").interactable = true;
                        //领取奖励
                        itemTask.FindButton("btn_Receive").AddListenerClick(() => {
                            WebUtility.Send_ReceiveTaskAward(MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId, taskId);
                        });
                    } else if (receiveState == 1) {
                        //已领取
                        itemTask.FindButton("btn_HasReceive").gameObject.SetActive(true);
                    }
                } else {
                    //任务进度未到达，观看广告任务
                    if (opearType == 4 && adState == 1) {
                        //看激励视频 0不能观看 1可观看
                        float valueTimer = MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.WATCH_AD);
                        Log.Info("看广告延迟时间 " + valueTimer.ToString());
                        itemTask.FindButton("btn_ShowAD").gameObject.SetActive(true);
                        //**限制10s多播一次观看
                        itemTask.FindButton("btn_ShowAD").AddListenerClick(() => {
                            // The click starts the ad only when the WATCH_AD countdown reports
                            // exactly -100f, and otherwise does nothing, which spaces out
                            // requests. It sets IsNormalWatchAD, opens the wait mask and records
                            // this row's button for the countdown label.
                            if (MonoSingleton<CountDownUtility>.INS.GetCountDownTimer(CountDownEnum.WATCH_AD) == -100f) {
                                MonoSingleton<GameMgr>.INS.IsNormalWatchAD = true;
                                MonoSingleton<UIMgr>.INS.OpenWaitLoadAD();
                                MonoSingleton<GameMgr>.INS.CallRewardAdvertising();
                                btn_ShowAD = itemTask.FindButton("btn_ShowAD");
                            }

                        });

                    } else {
                        // Any other unfinished task, for example finishNum 3 of number 5 with a
                        // type other than 4, shows the claim button greyed out.
                        itemTask.FindButton("btn_Receive").gameObject.SetActive(true);
                        itemTask.FindButton("btn_Receive").interactable = false; //按钮暂时禁用状态
                    }
                }

                itemTask.gameObject.SetActive(true);
                itemTaskObjList.Add(itemTask.transform);
            }
        }

        private void OnShowSetInviteCode() {
            // The panel opens only while FillInInviteCode still holds the not-filled placeholder;
            // once a code is stored the button does nothing.
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.FillInInviteCode != "未填写") {
                return; //已填写
            }
            view.tran_InviteCode.FindButton("btn_Close").AddListenerClick(() => {
                view.tran_InviteCode.gameObject.SetActive(false);
            });

            var inpInviteCode = view.tran_InviteCode.FindInputField("inp_InviteCode");
            // The input is cleared on every show. An empty entry only raises a float tip, while a
            // non-empty one is sent and its result arrives later as a UI notice.
            inpInviteCode.text = "";
            view.tran_InviteCode.FindButton("btn_Confirm").AddListenerClick(() => {
                if (inpInviteCode.text == "") {
                    MonoSingleton<UIMgr>.INS.OpenFloatTipsForm("邀请码不能为空!");
                } else {
                    WebUtility.Send_SetInviteCode(inpInviteCode.text);
                }
            });
            view.tran_InviteCode.gameObject.SetActive(true);
        }


        /// <summary>
        /// 监听网络响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWebRespSucc(object sender, GameEventArgs e) {
            WebRequestEventArgs recvEvent = (WebRequestEventArgs)e;
            // Every web response is parsed as JSON before its request type is checked. Only
            // DAILY_TASK_RULE replies with state 200 rebuild the list; others are ignored.
            var respJsonData = JsonMapper.ToObject(recvEvent.RespData);
            switch (recvEvent.WebReqEnum) {
                case WebRequestEnum.DAILY_TASK_RULE:
                    if (int.Parse(respJsonData["state"].ToString()) == 200) {
                        OnShowTaskContent(respJsonData);
                    }
                    break;
            }
        }

        /// <summary>
        /// 监听Ui通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRespUINotifyMsgEvent(object sender, GameEventArgs e) {
            UINotifyEventArgs recvEvent = (UINotifyEventArgs)e;

            // A failed code clears the input and shows the server message. A successful one shows
            // the message and hides the panel.
            if (recvEvent.mUINotifyEvent == UINotifyEvent.NOTIFY_SET_INVITE_CODE_FAILL) {
                view.tran_InviteCode.FindInputField("inp_InviteCode").text = "";
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(recvEvent.NotifyMsg);
            }
            if (recvEvent.mUINotifyEvent == UINotifyEvent.NOTIFY_SET_INVITE_CODE_SUCC) {
                MonoSingleton<UIMgr>.INS.OpenFloatTipsForm(recvEvent.NotifyMsg);
                view.tran_InviteCode.gameObject.SetActive(false);
            }

            if (recvEvent.mUINotifyEvent == UINotifyEvent.NOTIFY_REWARD_AD) {
                // A reward notice starts a 10 second WATCH_AD countdown. Each tick writes the
                // remaining time into the saved ad button, so 7 becomes (7s), and at zero or below
                // the watch label is restored.
                MonoSingleton<CountDownUtility>.INS.StartCountDown(CountDownEnum.WATCH_AD, 10f, (valueTimer) => {
                    // No button saved, or the list was rebuilt since.
                    if (btn_ShowAD == null) {
                        return;
                    }
                    if (valueTimer <= 0f) {
                        btn_ShowAD.transform.FindText("Text").text = "观看";
                    } else {
                        btn_ShowAD.transform.FindText("Text").text = string.Format("({0}s)", valueTimer);
                    }
                });
            }

        }

    }
}
