/*
 * Drives the main menu and its sub-forms through a Game object: registering a player, clicking
 * named buttons, and reading texts, tips, form states and the server's output log. The tests check
 * the WeChat bind prompt and its Android callback, the setting switches and their sound groups,
 * the week sign-in, and the daily tasks with their video and invite-code parts. They also check
 * replies refused after the token is replaced. Shared state lives in GameMgr.INS and
 * Global.UserToken, so each test reads these only after the clicks that change them.
 */
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Xunit;

namespace ValneVio.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Reads the Mute flag of the named group from the framework's SoundComponent, which is
        /// where the setting switches show up in the audio.
        /// </summary>
        private static bool Muted(string group)
        {
            return UnityGameFramework.Runtime.GameEntry.GetComponent<SoundComponent>().GetSoundGroup(group).Mute;
        }

        [Fact]
        public void MainMenuPromptsOnceForAnUnboundWeChatAndItsButtonsOpenTheirForms()
        {
            using Game game = new Game();
            // Registering puts the new phone number on the player and, with no WeChat bound, opens
            // the tips form with the not-bound prompt.
            string phone = game.Register();
            Assert.Equal(phone, GameMgr.INS.mPlayerInfo.PhoneNumber);
            Assert.True(game.IsOpen(UIFormId.PropUpTipsForm));
            Assert.Contains("未绑定微信", game.Text("txt_TipsContent"));
            game.Click("btn_Cancel");
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));
            Assert.False(GameMgr.INS.IsBindWeChat);

            (string button, UIFormId form, string close)[] subForms =
            {
                ("btn_SignIn", UIFormId.SignInForm, "btn_CloseSignIn"),
                ("btn_DailyTask", UIFormId.DailyTaskFrom, "btn_Close"),
                ("btn_PlayerInfo", UIFormId.PlayerInfoForm, "tran_MainPanel/btn_Close"),
                ("btn_Setting", UIFormId.SettingForm, "btn_Close"),
            };
            // Each sub-form must open on its button and close on its own close button, whose path
            // differs per form, as with the nested one in PlayerInfoForm.
            foreach (var (button, form, close) in subForms)
            {
                game.Click(button);
                Assert.True(game.IsOpen(form), button);
                game.Click(close);
                Assert.False(game.IsOpen(form), close);
            }
            // None of these round trips brings the bind prompt back, which is what "once" means
            // here.
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));

            // Entering the game opens GameForm and closes MainForm.
            game.Click("btn_EnterGmae");
            Assert.True(game.IsOpen(UIFormId.GameForm));
            Assert.False(game.IsOpen(UIFormId.MainForm));
        }

        [Fact]
        public void ConfirmingTheBindPromptAsksTheAndroidSideAndBindsOnlyAFreeWeChatAccount()
        {
            using (Game first = new Game())
            {
                // A player who logs in through the WeChat button goes straight to the main form
                // with no bind prompt.
                first.Click("tran_Login/btn_Wechat");
                Assert.True(first.IsOpen(UIFormId.MainForm));
                Assert.False(first.IsOpen(UIFormId.PropUpTipsForm));
            }
            using Game game = new Game();
            game.Register();
            // Counting the output lines first lets the test read only what the confirm click
            // wrote.
            int from = Server.Output.Snapshot().Length;
            game.Click("btn_Confirm");
            string[] lines = Server.Output.Snapshot().Skip(from).ToArray();
            // Confirming writes a WeChat auth code line and an UpdOpenid request, yet no success
            // tip shows and the openid stays empty.
            Assert.Contains(lines, l => l.Contains("WeChat Auth Code： wx.wechat-device."));
            Assert.Contains(lines, l => l.EndsWith("/llk/User/UpdOpenid"));
            Assert.DoesNotContain("绑定微信成功", game.Tips());
            Assert.Equal("", GameMgr.INS.mPlayerInfo.WeChatOpenId);

            // A new Guid makes an auth code that no account holds. Delivered through the Android
            // callback object, it binds once Settle has run, setting an openid with the menu
            // prefix.
            UnityPlayer.UnitySendMessage("AndroidCallBack", "AndroidCallWeChatAuth", "wx.menu-" + Guid.NewGuid().ToString("N") + ".1");
            game.Settle();
            Assert.Contains("绑定微信成功", game.Tips());
            Assert.StartsWith("openid-menu-", GameMgr.INS.mPlayerInfo.WeChatOpenId);
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));
        }

        [Fact]
        public void SettingSwitchesToggleAreSavedMuteTheirGroupsAndHoldAfterARestart()
        {
            // The data path is kept so the second Game can start over the same saved settings.
            string dataPath;
            using (Game game = new Game())
            {
                dataPath = game.DataPath;
                game.Register();
                game.Click("btn_Cancel");
                game.Click("btn_Setting");
                // Both switches start on.
                Assert.True(game.Shows("tran_ItemBarMusic/img_Kai") && game.Shows("tran_ItemBarSound/img_Kai"));

                // The music button flips its own icons and mutes only the Music group, and the
                // saved music switch reads false.
                game.Click("btn_Music");
                Assert.True(game.Shows("tran_ItemBarMusic/img_Guan") && !game.Shows("tran_ItemBarMusic/img_Kai"));
                Assert.True(Muted("Music") && !Muted("Sound") && !Muted("UISound"));
                Assert.False(GameUtility.GetMusicSwitch());

                // The sound switch covers two groups, Sound and UISound.
                game.Click("btn_Sound");
                Assert.True(game.Shows("tran_ItemBarSound/img_Guan"));
                Assert.True(Muted("Sound") && Muted("UISound"));

                // Turning music back on leaves the saved sound switch off.
                game.Click("btn_Music");
                Assert.True(game.Shows("tran_ItemBarMusic/img_Kai") && !Muted("Music"));
                Assert.False(GameUtility.GetSoundSwitch());

                game.Click("btn_Close");
                Assert.False(game.IsOpen(UIFormId.SettingForm));
            }
            using (Game game = new Game(dataPath))
            {
                // After the restart the mutes come back from the saved switches before any form
                // opens, and the setting form shows the same icons; the mask closes it as the
                // close button does.
                Assert.True(Muted("Sound") && Muted("UISound") && !Muted("Music"));
                game.Click("btn_Setting");
                Assert.True(game.Shows("tran_ItemBarSound/img_Guan") && game.Shows("tran_ItemBarMusic/img_Kai"));
                game.Click("btn_Mask");
                Assert.False(game.IsOpen(UIFormId.SettingForm));
            }
        }

        [Fact]
        public void SignInShowsTheWeekSignsTodayAndReceivingPlaysTheSpineAndRequeries()
        {
            using Game game = new Game();
            game.Register();
            game.Click("btn_Cancel");
            game.Click("btn_SignIn");
            // Converts DayOfWeek, where Sunday is 0, to a Monday-first index: Sunday gives (0+6)%7
            // = 6 and Monday gives 0.
            int today = ((int)DateTime.Today.DayOfWeek + 6) % 7;
            for (int i = 0; i < 7; i++)
            {
                // Day i pays 10 times (i+1) gold, so the slots read 10 to 70; before signing, only
                // today's slot carries the not-signed tag.
                Assert.Equal(10 * (i + 1) + "金币", game.Text("item_SignIn_" + i + "/txt_Gold"));
                Assert.False(game.Shows("item_SignIn_" + i + "/img_SignInTag"));
                Assert.Equal(i == today, game.Shows("item_SignIn_" + i + "/img_NoSignInTag"));
            }
            Assert.False(game.Shows("img_ToDaySignIn"));

            game.Click("btn_Sign");
            // The success panel shows today's amount with a space before the unit, for example 30
            // on a Wednesday, whose index is 2.
            Assert.Equal(10 * (today + 1) + " 金币", game.Text("tran_SignInSucc/txt_Gold"));
            Assert.False(game.Shows("btn_Sign"));

            // Receiving hides the panel and starts the spine's animation on track 0, and the
            // refreshed week then marks today as signed.
            game.Click("tran_SignInSucc/btn_Receive");
            Assert.False(game.Shows("tran_SignInSucc"));
            Assert.Equal("animation", game.Logic<SignInFormLogic>().transform.Find("spine_Sigin").GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name);
            Assert.True(game.Shows("item_SignIn_" + today + "/img_SignInTag"));
            Assert.True(game.Shows("img_ToDaySignIn"));
            Assert.False(game.Shows("btn_Sign"));
        }

        private static Transform Task(Game game, string prompt)
        {
            // Finds the task item whose active title text equals prompt and returns that item;
            // First throws if no active title matches.
            return game.Logic<DailyTaskFromLogic>().transform.GetComponentsInChildren<Text>(false)
                .First(t => t.name == "txt_Title" && t.text == prompt).transform.parent;
        }

        private static void ClickIn(Game game, Transform item, string button)
        {
            // Clicks a button inside a task item, then lets the resulting work settle.
            UnityEngine.EventSystems.EventSystem.Click(item.Find(button).gameObject);
            game.Settle();
        }

        [Fact]
        public void DailyTasksListFromTheServerPayVideosAndTheInviteCode()
        {
            string friendCode;
            using (Game friend = new Game())
            {
                friend.Register();
                // The friend's invite code is kept after that game ends, to be filled in later.
                friendCode = GameMgr.INS.mPlayerInfo.InvitaitionCode;
            }
            using Game game = new Game();
            game.Register();
            game.Click("btn_Cancel");
            game.Click("btn_DailyTask");
            string[] titles = game.Logic<DailyTaskFromLogic>().transform.GetComponentsInChildren<Text>(false)
                .Where(t => t.name == "txt_Title").Select(t => t.text).ToArray();
            // The list arrives in this order: three level-star tasks, the video task and the
            // invite task.
            Assert.Equal(new[] { "关卡3星1次 (限新关卡)", "关卡3星3次 (限新关卡)", "关卡3星5次 (限新关卡)", "观看视频5次", "填写好友邀请码" }, titles);
            // No level has been played, so the first task cannot be received.
            Assert.False(Task(game, "关卡3星1次 (限新关卡)").Find("btn_Receive").GetComponent<Button>().interactable);

            // A game's video reward starts the 10 s wait before the next video.
            com.unity3d.player.UnityPlayer.UnitySendMessage("AndroidCallBack", "AndroidCallRewardAdvertising", "");
            game.Settle();
            // A click on the video button inside that wait does not start a watch, and after ten
            // seconds the wait is over.
            ClickIn(game, Task(game, "观看视频5次"), "btn_ShowAD");
            Assert.False(GameMgr.INS.IsNormalWatchAD);
            game.Seconds(10);

            // Five watches, each given three frames and a settle for the ad callback and the
            // reply, complete the video task.
            for (int i = 0; i < 5; i++)
            {
                ClickIn(game, Task(game, "观看视频5次"), "btn_ShowAD");
                game.Frames(3);
                game.Settle();
            }
            Assert.False(GameMgr.INS.IsNormalWatchAD);
            Transform video = Task(game, "观看视频5次");
            Assert.False(video.Find("btn_ShowAD").gameObject.activeSelf);
            // Receiving the video task brings gold to 50 and swaps in the already-received button.
            ClickIn(game, video, "btn_Receive");
            Assert.True(Task(game, "观看视频5次").Find("btn_HasReceive").gameObject.activeSelf);
            Assert.Equal(50, GameMgr.INS.mPlayerInfo.Gold);

            // An empty code gets its own tip.
            ClickIn(game, Task(game, "填写好友邀请码"), "btn_SetInviteCode");
            game.Click("tran_InviteCode/btn_Confirm");
            Assert.Contains("邀请码不能为空!", game.Tips());
            game.Type("inp_InviteCode", "NOSUCH");
            game.Click("tran_InviteCode/btn_Confirm");
            // An unknown code is refused and the input field is cleared.
            Assert.Contains("邀请码不存在", game.Tips());
            Assert.Equal("", game.Find("inp_InviteCode").GetComponent<InputField>().text);
            game.Type("inp_InviteCode", friendCode);
            game.Click("tran_InviteCode/btn_Confirm");
            Assert.Contains("设置邀请码成功!", game.Tips());
            Assert.Equal(friendCode, GameMgr.INS.mPlayerInfo.FillInInviteCode);
            game.Click("tran_InviteCode/btn_Close");

            // The invite reward adds 100, taking gold from 50 to 150, and its receive button
            // hides.
            ClickIn(game, Task(game, "填写好友邀请码"), "btn_Receive");
            Assert.Equal(150, GameMgr.INS.mPlayerInfo.Gold);
            Assert.False(Task(game, "填写好友邀请码").Find("btn_Receive").gameObject.activeSelf);
            game.Click("btn_Close");
            Assert.False(game.IsOpen(UIFormId.DailyTaskFrom));
        }

        [Fact]
        public void RepliesOf500LeaveTheWeekAndTaskListUnfilledAndKeepTheVideoFlag()
        {
            using Game game = new Game();
            game.Register();
            game.Click("btn_Cancel");
            // Swapping in a bad token makes the server refuse the calls, and the week and the task
            // list then stay unfilled.
            string token = Global.UserToken;
            Global.UserToken = "expired";
            game.Click("btn_SignIn");
            Assert.Equal("", game.Text("item_SignIn_0/txt_Gold"));
            game.Click("btn_CloseSignIn");
            game.Click("btn_DailyTask");
            Assert.False(game.Shows("prefab_ItemTask(Clone)"));
            game.Click("btn_Close");

            // With the real token the list loads; the token is then broken again before the video
            // click.
            Global.UserToken = token;
            game.Click("btn_DailyTask");
            Transform video = Task(game, "观看视频5次");
            Global.UserToken = "expired";
            ClickIn(game, video, "btn_ShowAD");
            game.Frames(3);
            game.Settle();
            // The refused reply leaves IsNormalWatchAD set and the task item in place.
            Assert.True(GameMgr.INS.IsNormalWatchAD);
            Assert.True(video != null && video.gameObject.activeSelf);
        }
    }
}
