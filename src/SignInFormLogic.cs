/*
 * Runs the daily sign-in form. On open it subscribes to web request events and asks the server for
 * this week's sign-in entries. The reply fills one item per day with its gold value and signed
 * markers, and it shows the sign button if today is not yet signed. A successful sign-in reply
 * shows a reward panel, and its receive button plays an animation and queries the week again to
 * refresh the items.
 */
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using LitJson;
using Spine.Unity;
using System;
using UnityEngine;

namespace ValneVio
{
    public class SignInFormLogic : UGuiForm
    {
        private SignInFormView view;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            this.view = new SignInFormView(this.transform);
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Tapping either the mask or the close button closes the form.
            UIEventTrigger.Get(view.btn_Mask.gameObject).CLICK_EVENT += this.OnClick_Close;
            UIEventTrigger.Get(view.btn_CloseSignIn.gameObject).CLICK_EVENT += this.OnClick_Close;
            // Subscribing comes before the query below, so the handler is already registered when
            // the reply event is raised.
            GameEntry.Event.Subscribe(WebRequestEventArgs.EventId, this.OnWebRespSucc);

            WebUtility.Send_QueryDailySignIn(GameMgr.INS.mPlayerInfo.UserId);

        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            UIEventTrigger.Get(view.btn_Mask.gameObject).CLICK_EVENT -= this.OnClick_Close;
            UIEventTrigger.Get(view.btn_CloseSignIn.gameObject).CLICK_EVENT -= this.OnClick_Close;
            // Unsubscribing here stops a closed form from handling web replies meant for others.
            GameEntry.Event.Unsubscribe(WebRequestEventArgs.EventId, this.OnWebRespSucc);
        }
        private void OnClick_Close(GameObject btnGo)
        {
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.SignInForm);
        }

        /// <summary>
        /// jsonData is the reply's data array, and its entry i fills the scene object
        /// item_SignIn_i, so the array can be no longer than the number of item objects. Each entry
        /// is read for gold, timeSpann and hasSign.
        /// </summary>
        private void InitForm(JsonData jsonData)
        {
            // Everything that depends on the reply is hidden first, so a refresh after signing
            // starts from a clean state.
            view.btn_Sign.gameObject.SetActive(false);
            view.img_ToDaySignIn.gameObject.SetActive(false);
            view.tran_SignInSucc.gameObject.SetActive(false);
            UIComponentExpand.FindTran(view.root, "spine_Sigin").gameObject.SetActive(false);

            // canSignIn becomes true only when today's entry has hasSign 1, and in that case the
            // sign button below stays hidden. toDaySignGold keeps today's gold, and it stays 0 if
            // no entry is today.
            bool canSignIn = false;
            int toDaySignGold = 0;
            for (int i = 0; i < jsonData.Count; i++)
            {
                JsonData v = jsonData[i];
                Transform itemTran = UIComponentExpand.FindTran(view.root, "item_SignIn_" + i);

                UIComponentExpand.FindText(itemTran, "txt_Gold").text = v["gold"].ToString() + "金币";
                itemTran.Find("img_SignInTag").gameObject.SetActive(false);
                itemTran.Find("img_NoSignInTag").gameObject.SetActive(false);


                bool isToDay = GameUtility.CheckIsToDay(int.Parse(v["timeSpann"].ToString()));
                int hasSignIn = int.Parse(v["hasSign"].ToString());
                // Any day with hasSign 1 gets the signed tag, whether or not that day is today.
                if (hasSignIn == 1)
                {
                    itemTran.Find("img_SignInTag").gameObject.SetActive(true);
                }
                // For example, if today's entry has gold 50 and hasSign 0, the not-signed tag is
                // shown and the sign button will send 50. If hasSign is 1, the today-signed image
                // is shown instead.
                if (isToDay)
                {
                    toDaySignGold = int.Parse(v["gold"].ToString());
                    if (hasSignIn == 1)
                    {
                        view.img_ToDaySignIn.gameObject.SetActive(true);
                        canSignIn = true;
                    }
                    else
                    {
                        itemTran.Find("img_NoSignInTag").gameObject.SetActive(true);
                    }
                }
            }

            // This branch also runs when no entry matches today, and the button then sends a gold
            // value of 0.
            if (!canSignIn)
            {
                UIComponentExpand.AddListenerClick(this.view.btn_Sign, () =>
                {
                    WebUtility.Send_SignIn(GameMgr.INS.mPlayerInfo.UserId, toDaySignGold);
                });
                view.btn_Sign.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The method hides the sign button and shows the reward panel with rewardGold, a gold
        /// animation and the win sound. The receive button hides the panel, plays the spine
        /// animation once on track 0, and re-queries the week. That reply runs InitForm again,
        /// which hides the spine and updates the items.
        /// </summary>
        private void OnShowSignInSucc(int rewardGold)
        {
            view.btn_Sign.gameObject.SetActive(false);
            UIComponentExpand.AddListenerClick(UIComponentExpand.FindButton(view.tran_SignInSucc, "btn_Receive"), () =>
            {
                view.tran_SignInSucc.gameObject.SetActive(false);
                UIComponentExpand.FindTran(view.root, "spine_Sigin").gameObject.SetActive(true);
                UIComponentExpand.FindTran(view.root, "spine_Sigin").GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
                WebUtility.Send_QueryDailySignIn(GameMgr.INS.mPlayerInfo.UserId);
            });

            UIComponentExpand.FindText(view.tran_SignInSucc,"txt_Gold").text = rewardGold.ToString()+" 金币";
            this.view.tran_SignInSucc.gameObject.SetActive(true);
            //加载金币动画
            UIComponentExpand.FindSpriteAnim(view.tran_SignInSucc, "imgGoldAnimation").PlayEffect(EffectEnum.SIGN_IN_GOLD, null, true);
            GameEntry.Sound.PlaySound((int)AudioEnum.SOUND_GAME_WIN);

        }

        /// <summary>
        /// Every web request event reaches this handler, so the body is parsed first and then
        /// routed by WebReqEnum. Only the weekly query and the daily check-in are handled, and for
        /// each one a state other than 200 is ignored without any action.
        /// </summary>
        private void OnWebRespSucc(object sender, GameEventArgs e)
        {
            WebRequestEventArgs ne = (WebRequestEventArgs)e;
            //解析json
            JsonData jsonData = JsonMapper.ToObject(ne.RespData);
            //处理回包
            if (ne.WebReqEnum == WebRequestEnum.GET_THIS_WEEK_CHECK_IN_MSG)
            {
                // A weekly reply with state 200 sends its data array to InitForm.
                int state = int.Parse(jsonData["state"].ToString());
                if (state == 200)
                {
                    InitForm(jsonData["data"]);
                }
            }
            else if (ne.WebReqEnum == WebRequestEnum.DAILY_CHECK_IN)
            {
                // For a successful daily check-in reply, data is the gold reward as an integer.
                if (int.Parse(jsonData["state"].ToString()) == 200)
                {
                    OnShowSignInSucc(int.Parse(jsonData["data"].ToString()));
                }
            }
        }
    }
}
