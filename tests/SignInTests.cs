/*
 * Covers the launch form's sign-in paths: the phone chooser panels, password, code and
 * registration sign-in, WeChat auth, the hidden offline entry and a stale saved token. It also
 * covers the float tip, prompt and mask forms that these paths use. SignedIn holds the checks for
 * a finished sign-in and is called at the end. Some tests register in one Game and sign in from a
 * second, which starts at the entry panel with that account already on the server.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ValneVio.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Requires the main form open, launch closed, an in-memory token that is non-empty and
        /// equal to the saved one, and the manager online.
        /// </summary>
        private static void SignedIn(Game game)
        {
            Assert.True(game.IsOpen(UIFormId.MainForm));
            Assert.False(game.IsOpen(UIFormId.LaunchForm));
            Assert.NotEqual("", Global.UserToken);
            Assert.Equal(Global.UserToken, GameUtility.GetUserToken());
            Assert.True(GameMgr.INS.IsOnline);
        }

        [Fact]
        public void PhoneChooserOpensEachPanelAndEachCloseSlidesBack()
        {
            using Game game = new Game();
            game.Click("btn_Phone");
            Assert.False(game.Shows("tran_Login"));
            // The chooser slides in to local x = 133; each sub-panel is expected at the same
            // position.
            Assert.Equal(133f, game.Find("tran_PhoneLogin").transform.localPosition.x);
            foreach ((string button, string panel) in new[] { ("btn_PwdLogin", "tran_PwdLogin"), ("btn_CodeLogin", "tran_CodeLogin"), ("btn_Register", "tran_Register") })
            {
                game.Click("tran_PhoneLogin/" + button);
                Assert.False(game.Shows("tran_PhoneLogin"));
                Assert.Equal(133f, game.Find(panel).transform.localPosition.x);
                game.Click(panel + "/btn_Close");
                Assert.False(game.Shows(panel));
                // Each sub-panel replaces the chooser, and its close button hides it and shows the
                // chooser again.
                Assert.True(game.Shows("tran_PhoneLogin/" + button));
            }
            game.Click("tran_PhoneLogin/btn_Close");
            Assert.True(game.Shows("tran_Login/btn_Phone"));
            Assert.False(game.Shows("tran_PhoneLogin"));
        }

        [Fact]
        public void PasswordSignInTipsEmptyFieldsShowsTheServersMessageAndSignsIn()
        {
            string phone;
            int id;
            using (Game game = new Game())
            {
                phone = game.Register("secret1");
                id = GameMgr.INS.mPlayerInfo.UserId;
            }
            using (Game game = new Game())
            {
                game.Click("btn_Phone");
                game.Click("tran_PhoneLogin/btn_PwdLogin");
                game.Click("tran_PwdLogin/btn_Confirm");
                game.Type("tran_PwdLogin/inp_PhoneNumb", phone);
                game.Click("tran_PwdLogin/btn_Confirm");
                game.Type("tran_PwdLogin/inp_Pwd", "wrong");
                game.Click("tran_PwdLogin/btn_Confirm");
                // The third confirm shows the server's wrong-password message as a tip.
                Assert.Equal(new[] { "手机号不能为空!", "密码不能为空!", "密码错误" }, game.Tips());
                // After a wrong password, the panel stays up for a retry.
                Assert.True(game.Shows("tran_PwdLogin/inp_Pwd"));
                game.Type("tran_PwdLogin/inp_Pwd", "secret1");
                game.Click("tran_PwdLogin/btn_Confirm");
                SignedIn(game);
                Assert.Equal(id, GameMgr.INS.mPlayerInfo.UserId);
            }
        }

        [Fact]
        public void CodeSignInCountsDownOnTheButtonAndSignsIn()
        {
            string phone;
            using (Game game = new Game())
            {
                phone = game.Register();
            }
            using (Game game = new Game())
            {
                const string Button = "tran_CodeLogin/btn_GetVerifyCode";
                game.Click("btn_Phone");
                game.Click("tran_PhoneLogin/btn_CodeLogin");
                Assert.Equal("获取验证码", game.Text(Button));
                game.Type("tran_CodeLogin/inp_PhoneNumb", phone);
                game.Click(Button);
                Assert.Equal("(59s后重试)", game.Text(Button));
                game.Seconds(1);
                Assert.Equal("(58s后重试)", game.Text(Button));
                int sent = Server.CodesSent(phone);
                game.Click(Button);
                // Clicking during the countdown sends no new code: the server's count for this
                // phone is unchanged.
                Assert.Equal(sent, Server.CodesSent(phone));
                game.Click("tran_CodeLogin/btn_Close");
                game.Click("tran_PhoneLogin/btn_CodeLogin");
                // Closing and reopening the panel keeps the running countdown, which now reads 57s
                // or 56s.
                Assert.Matches(@"^\(5[67]s后重试\)$", game.Text(Button));
                game.Seconds(58);
                Assert.Equal("获取验证码", game.Text(Button));
                game.Type("tran_CodeLogin/inp_PhoneNumb", phone);
                game.Click(Button);
                // After 58 more seconds the label is reset, and a new request sends exactly one
                // more code.
                Assert.Equal(sent + 1, Server.CodesSent(phone));
                game.Type("tran_CodeLogin/inp_Code", Server.LastCode(phone));
                game.Click("tran_CodeLogin/btn_Confirm");
                SignedIn(game);
            }
        }

        [Fact]
        public void RegistrationErrorClearsTheFieldsAndShowsTheMessageThenAGoodCodeSignsIn()
        {
            using Game game = new Game();
            string phone = Game.NewPhone();
            game.Click("btn_Phone");
            game.Click("tran_PhoneLogin/btn_Register");
            game.Type("tran_Register/inp_PhoneNumb", phone);
            game.Type("tran_Register/inp_Pwd", "pw1");
            game.Click("tran_Register/btn_GetVerifyCode");
            Assert.Equal("(59s后重试)", game.Text("tran_Register/btn_GetVerifyCode"));
            game.Click("tran_Register/btn_GetVerifyCode");
            // The second click falls inside the countdown, so only one code was sent.
            Assert.Equal(1, Server.CodesSent(phone));
            game.Type("tran_Register/inp_Code", "wrong");
            game.Click("tran_Register/btn_Confirm");
            Assert.Equal(new[] { "验证码错误" }, game.Tips());
            foreach (string field in new[] { "inp_PhoneNumb", "inp_Pwd", "inp_Code" })
            {
                // A wrong code shows the server message and empties all three fields, so they are
                // typed again.
                Assert.Equal("", game.Find("tran_Register/" + field).GetComponent<InputField>().text);
            }
            game.Type("tran_Register/inp_PhoneNumb", phone);
            game.Type("tran_Register/inp_Pwd", "pw1");
            game.Type("tran_Register/inp_Code", Server.LastCode(phone));
            game.Click("tran_Register/btn_Confirm");
            SignedIn(game);
        }

        [Fact]
        public void WeChatAuthCodeSignsInAndBindsWhenBindingWasAskedFor()
        {
            using Game game = new Game();
            game.Click("tran_Login/btn_Wechat");
            SignedIn(game);
            Assert.StartsWith("openid-", GameMgr.INS.mPlayerInfo.WeChatOpenId);
            // The login panel's WeChat button signs in an account whose openid starts with the
            // openid- prefix and shows no bind prompt.
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));

            GameMgr.INS.IsBindWeChat = true;
            GameMgr.INS.CallWeChatAuth();
            game.Settle();
            // With IsBindWeChat set, the auth result leads to a bind, shown by the bind success
            // tip.
            Assert.Equal(new[] { "绑定微信成功" }, game.Tips());
        }

        [Fact]
        public void HiddenTestEntryEntersTheMainMenuOffline()
        {
            using Game game = new Game();
            GameObject button = game.Logic<LaunchFormLogic>().transform.Find("tran_Login/btn_TestEnterGame").gameObject;
            Assert.False(button.activeSelf);
            button.SetActive(true);
            // The test entry button starts inactive; it must be activated before the click can
            // reach it.
            EventSystem.Click(button);
            game.Settle();
            Assert.True(game.IsOpen(UIFormId.MainForm));
            Assert.False(game.IsOpen(UIFormId.LaunchForm));
            Assert.False(GameMgr.INS.IsOnline);
        }

        [Fact]
        public void BadSavedTokenIsClearedQuietlyAndTheEntryPanelShows()
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "valnevio-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
            // Sets the variable to a new directory before saving, so the stale token is stored
            // where new Game(dataPath) loads it.
            GameUtility.SaveUserToken("stale");
            using Game game = new Game(dataPath);
            Assert.Equal("", GameUtility.GetUserToken());
            Assert.True(game.Shows("tran_Login/btn_Phone"));
            Assert.Empty(game.Tips());
            // The bad token is cleared with no tip, and no mask form is left open.
            Assert.False(game.IsOpen(UIFormId.DefaulMaskForm));
        }

        [Fact]
        public void FloatTipShowsItsTextThenFloatsUpAndHides()
        {
            using Game game = new Game();
            UIMgr.INS.OpenFloatTipsForm("hello");
            game.Seconds(0.5f);
            // Half a second in, the frame shows the text.
            Assert.Equal("hello", game.Text("imgFrame/txt_Content"));
            Transform frame = game.Find("imgFrame").transform;
            game.Seconds(1.6f);
            Assert.False(frame.gameObject.activeSelf);
            // At 2.1 seconds in total, the frame is hidden with its local y at 650.
            Assert.Equal(650f, frame.localPosition.y);
        }

        [Fact]
        public void PromptRunsTheChosenCallbackThenCloses()
        {
            using Game game = new Game();
            int confirmed = 0, cancelled = 0;
            UIMgr.INS.OpenPropUpTips("bind?", () => confirmed++, () => cancelled++);
            Assert.Equal("bind?", game.Text("txt_TipsContent"));
            game.Click("btn_Cancel");
            // Cancel runs only the cancel callback, and the form closes.
            Assert.Equal((0, 1), (confirmed, cancelled));
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));

            UIMgr.INS.OpenPropUpTips("again", () => confirmed++);
            Assert.Equal("again", game.Text("txt_TipsContent"));
            game.Click("btn_Confirm");
            // With only a confirm callback given, confirm runs it once, and the form closes again.
            Assert.Equal((1, 1), (confirmed, cancelled));
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));
        }

        [Fact]
        public void MaskCoversARequestOnTheWireAndSpinsWhileAnAdLoads()
        {
            using Game game = new Game();
            WebUtility.Send_ReqVerifyCode(Game.NewPhone());
            Assert.True(game.IsOpen(UIFormId.DefaulMaskForm));
            Assert.False(game.Shows("tran_WaitADLoad"));
            game.Settle();
            // The mask opens as soon as a request is sent and closes once Settle handles the
            // reply; the ad wait panel stays hidden for a plain request.
            Assert.False(game.IsOpen(UIFormId.DefaulMaskForm));

            UIMgr.INS.OpenWaitLoadAD();
            Transform spinner = game.Find("tran_WaitADLoad/img_Quan").transform;
            game.Frames(10);
            // Ten frames turn the img_Quan spinner off a zero z angle.
            Assert.NotEqual(0f, spinner.localEulerAngles.z);
            GameMgr.INS.OnInit(0, false);
            GameMgr.INS.CallRewardAdvertising();
            game.Settle();
            Assert.False(game.IsOpen(UIFormId.DefaulMaskForm));
            float angle = spinner.localEulerAngles.z;
            game.Frames(5);
            // After the reward ad call settles, the mask is closed and the spinner's angle stays
            // fixed over five more frames.
            Assert.Equal(angle, spinner.localEulerAngles.z);
        }
    }
}
