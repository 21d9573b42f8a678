/*
 * Drives the player info form end to end through the Game harness: each test signs a user in,
 * clicks UI paths, types into inputs, advances time, and then checks visible text, tips, open
 * forms and saved state. OpenAsNewUser, Interactable and Count are the shared helpers. Step order
 * matters because the bind phone, revise password, certification and exchange panels only exist
 * once their button has opened them. Server-side effects such as a game win reward reach the
 * client only after a user info query and a Settle.
 */
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace ValneVio.Tests
{
    public class PlayerInfoTests
    {
        /// <summary>
        /// Registers and opens the player info form, the bind prompt cancelled.
        /// </summary>
        private static string OpenAsNewUser(Game game)
        {
            string phone = game.Register();
            game.Click("btn_Cancel");
            // Returns the registered phone so that callers can fetch codes sent to it or sign in
            // with it again.
            game.Click("btn_PlayerInfo");
            return phone;
        }

        private static bool Interactable(Game game, string path)
        {
            // The test fails here if the object at the path carries no Button, because
            // GetComponent then yields nothing to read interactable from.
            return game.Find(path).GetComponent<Button>().interactable;
        }

        private static int Count(Game game, string name)
        {
            // Counts the active objects with exactly this name under the player info form, the
            // root included. Passing false to GetComponentsInChildren skips inactive objects, so
            // clones that are hidden rather than destroyed are not counted.
            return game.Logic<PlayerInfoFormLogic>().transform.GetComponentsInChildren<Transform>(false).Count(t => t.name == name);
        }

        [Fact]
        public void ShowsAWeChatUserWithHeadAndBindsAPhoneWithACountdown()
        {
            using Game game = new Game();
            // Calls the Android WeChat auth callback directly with a payload made unique by a new
            // Guid, so each run signs in a new account; Settle lets that sign-in finish.
            UnityPlayer.UnitySendMessage("AndroidCallBack", "AndroidCallWeChatAuth", "wx.info-" + Guid.NewGuid().ToString("N") + ".1");
            game.Settle();
            Assert.False(game.IsOpen(UIFormId.PropUpTipsForm));
            game.Click("btn_PlayerInfo");
            PlayerInfo me = GameMgr.INS.mPlayerInfo;
            // The displayed name is the fixed WeChat user label followed by the numeric user id.
            Assert.Equal("微信用户" + me.UserId, game.Text("txt_Name"));
            Assert.Equal("未绑定", game.Text("txt_PhoneNumber"));
            Assert.Equal("0", game.Text("txt_Gold"));
            Assert.Equal("0", game.Text("txt_Balance"));
            Assert.Equal("未填写", game.Text("txt_InviteCode"));
            Assert.Equal("邀请人数: 0", game.Text("txt_InviteCount"));
            Assert.Equal(Application.version, game.Text("txt_AppVersion"));
            // Keeps the version check from passing when both sides are empty.
            Assert.NotEqual("", Application.version);
            Assert.Equal("已绑定微信", game.Text("txtContent"));
            Assert.True(game.Shows("imgWeChat"));
            // Reads the red channel of pixel (30, 30) of the head sprite, so the sprite needs a
            // readable texture at least 31 pixels on each side.
            Assert.Equal(1f, game.Find("img_Head").GetComponent<Image>().sprite.texture.GetPixel(30, 30).r);

            game.Click("btn_Agreement");
            Assert.True(game.Shows("tran_UserAgreement"));
            game.Click("tran_UserAgreement/btn_Close");
            Assert.False(game.Shows("tran_UserAgreement"));

            string phone = Game.NewPhone();
            game.Click("btn_BindPhone");
            game.Type("tran_BindPhone/inp_Phone", phone);
            game.Click("tran_BindPhone/btn_GetVerifyCode");
            // The label reads 59s right after the click and 58s one simulated second later, so it
            // is refreshed on every tick and not only at the start.
            Assert.Equal("(59s后重试)", game.Text("tran_BindPhone/btn_GetVerifyCode"));
            game.Seconds(1);
            Assert.Equal("(58s后重试)", game.Text("tran_BindPhone/btn_GetVerifyCode"));
            game.Type("tran_BindPhone/inp_VerifyCode", Server.LastCode(phone));
            game.Click("btn_ConfirmBindPhone");
            game.Click("tran_BindPhone/btn_Close");

            game.Click("tran_MainPanel/btn_Close");
            Assert.False(game.IsOpen(UIFormId.PlayerInfoForm));
            game.Click("btn_PlayerInfo");
            // me was taken from GameMgr.INS.mPlayerInfo before binding, so binding must update
            // that same instance and not replace it.
            Assert.Equal(phone, me.PhoneNumber);
            game.Click("btn_BindPhone");
            // Once a phone is bound, the bind phone button no longer opens its panel.
            Assert.False(game.Shows("tran_BindPhone"));
        }

        [Fact]
        public void BindWeChatButtonBindsTheDevicesWeChatAccount()
        {
            using Game game = new Game();
            // Signs in with the login panel's WeChat button, then binds again from the player info
            // form; only the success tip is checked.
            game.Click("tran_Login/btn_Wechat");
            game.Click("btn_PlayerInfo");
            game.Click("btn_BindWeChat");
            Assert.Contains("绑定微信成功", game.Tips());
        }

        [Fact]
        public void RevisingThePasswordTipsEachEmptyFieldAndOnSuccessReturnsToLaunch()
        {
            using Game game = new Game();
            string phone = OpenAsNewUser(game);
            game.Click("btn_RevisePwd");
            game.Click("btn_ConfirmNewPwd");
            game.Type("tran_RevisePwd/inp_PhoneNumb", phone);
            game.Click("btn_ConfirmNewPwd");
            game.Type("tran_RevisePwd/inp_VerifyCode", "000000");
            game.Click("btn_ConfirmNewPwd");
            // Each confirm is made with one more field filled, giving one tip per click in field
            // order: phone, verify code, new password.
            Assert.Equal(new[] { "手机号码不能为空!", "短信验证码不能为空!", "新密码不能为空!" }, game.Tips());

            game.Type("inp_NewPwd", "newpass9");
            game.Click("btn_ConfirmNewPwd");
            // All fields are filled but the code is wrong, so the panel stays open and the game
            // does not return to launch.
            Assert.True(game.Shows("tran_RevisePwd"));
            Assert.False(game.IsOpen(UIFormId.LaunchForm));

            // Requests a code first, so that Server.LastCode has one for this phone.
            game.Click("tran_RevisePwd/btn_GetVerifyCode");
            game.Type("tran_RevisePwd/inp_VerifyCode", Server.LastCode(phone));
            game.Click("btn_ConfirmNewPwd");
            Assert.Contains("修改密码成功 - 请重新登陆！", game.Tips());
            Assert.True(game.IsOpen(UIFormId.LaunchForm));
            // A successful change signs the user out: launch opens, and both main and player info
            // are closed.
            Assert.False(game.IsOpen(UIFormId.MainForm) || game.IsOpen(UIFormId.PlayerInfoForm));

            game.Click("btn_Phone");
            game.Click("btn_PwdLogin");
            game.Type("tran_PwdLogin/inp_PhoneNumb", phone);
            game.Type("tran_PwdLogin/inp_Pwd", "newpass9");
            game.Click("tran_PwdLogin/btn_Confirm");
            // Signing in with the new password shows that the server stored it.
            Assert.True(game.IsOpen(UIFormId.MainForm));
        }

        [Fact]
        public void CertificationTipsEmptyFieldsThenSucceedsAndLogOutReturnsToLaunch()
        {
            using Game game = new Game();
            OpenAsNewUser(game);
            game.Click("btn_Certification");
            game.Click("btn_ConfirmIdentity");
            game.Type("inp_RealName", "张三");
            game.Click("btn_ConfirmIdentity");
            // The ID number goes into a field named inp_VerifyCode inside the certification panel.
            game.Type("tran_Certification/inp_VerifyCode", "110101199001011234");
            game.Click("btn_ConfirmIdentity");
            // Tips gather over the three confirms: missing name, missing ID, then success; the
            // successful confirm also hides the panel.
            Assert.Equal(new[] { "请输入真实姓名", "请输入真实身份证ID", "实名认证成功！" }, game.Tips());
            Assert.False(game.Shows("tran_Certification"));

            game.Click("btn_ExitLogin");
            // Logging out clears the saved token to an empty string.
            Assert.Equal("", GameUtility.GetUserToken());
            Assert.True(game.IsOpen(UIFormId.LaunchForm));
            Assert.False(game.IsOpen(UIFormId.MainForm));
            Assert.True(game.Shows("tran_Login/btn_Phone"));
        }

        [Fact]
        public void ExchangeListsTiersChecksConditionsAndBalanceThenWithdrawsAndListsTheRecord()
        {
            using Game game = new Game();
            OpenAsNewUser(game);
            game.Click("tran_MainPanel/btn_ApplyExchange");
            // Reads the label of each of the five tier buttons through its Text child.
            string[] tiers = Enumerable.Range(0, 5).Select(i => game.Text("btn_ApplyMoney_" + i + "/Text")).ToArray();
            Assert.Equal(new[] { "0.3元", "1元", "5元", "10元", "20元" }, tiers);
            game.Click("btn_ApplyMoney_0");
            Assert.True(game.Shows("tran_ItemRulePrefab(Clone)/img_Finish"));
            // The first tier's condition row shows as finished, yet exchange stays disabled while
            // the new user's balance is zero.
            Assert.False(Interactable(game, "btn_Exchange"));

            WebUtility.Send_GameWinReward(GameMgr.INS.mPlayerInfo.UserId, 1, 3, 2);
            // Each Send needs a Settle so that its reply is handled; the user info query brings
            // the new balance into the client's PlayerInfo.
            game.Settle();
            WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
            game.Settle();
            game.Click("btn_ApplyMoney_1");
            Assert.Equal(2, Count(game, "tran_ItemRulePrefab(Clone)"));
            Assert.True(game.Shows("tran_ItemRulePrefab(Clone)/img_Undone"));
            Assert.False(Interactable(game, "btn_Exchange"));
            // The 1 yuan tier lists two condition rows, at least one of them undone, so exchange
            // stays off; the selected tier button itself is disabled.
            Assert.False(Interactable(game, "btn_ApplyMoney_1"));

            game.Click("btn_ApplyMoney_0");
            // Switching tier rebuilds the rows, leaving one clone, and moves the disabled state to
            // the newly chosen tier button.
            Assert.Equal(1, Count(game, "tran_ItemRulePrefab(Clone)"));
            Assert.True(Interactable(game, "btn_ApplyMoney_1") && !Interactable(game, "btn_ApplyMoney_0"));
            Assert.True(Interactable(game, "btn_Exchange"));
            game.Click("btn_Exchange");

            // After exchanging, this button brings up the record list with one entry for the 0.3
            // withdrawal.
            game.Click("tran_ApplyExchange/btn_ApplyExchange");
            Assert.Equal(1, Count(game, "Item_Record(Clone)"));
            Assert.Equal("+0.3元", game.Text("Item_Record(Clone)/txt_Money"));
            Assert.True(game.Shows("Item_Record(Clone)/txt_Title") && !game.Shows("Item_Record(Clone)/txt_Tips"));
            game.Click("tran_ExchaneRecord/btn_Close");
            // Closing the record panel removes or hides its entries, so reopening it cannot stack
            // old rows.
            Assert.Equal(0, Count(game, "Item_Record(Clone)"));
            game.Click("tran_ApplyExchange/btn_Close");
            Assert.True(game.Shows("tran_MainPanel/btn_ExitLogin"));
            WebUtility.Send_QueryUserInfo(GameMgr.INS.mPlayerInfo.UserId);
            game.Settle();
            // Compared to six decimal places because the balance is a floating value.
            Assert.Equal(0.01, GameMgr.INS.mPlayerInfo.ExchangeMoneys, 6);
        }

        [Fact]
        public void InviteCodeFilledInCountsForTheFriendWhoseInviteFormShowsAndSharesTheCode()
        {
            string friendPath, code;
            using (Game friend = new Game())
            {
                friendPath = friend.DataPath;
                friend.Register();
                // The friend's data path and invitation code outlive this session, so a later Game
                // can reopen the same account.
                code = GameMgr.INS.mPlayerInfo.InvitaitionCode;
            }
            using (Game game = new Game())
            {
                OpenAsNewUser(game);
                game.Click("btn_SetInviteCode");
                game.Click("tran_InviteCode/btn_Confirm");
                game.Type("inp_InviteCode", code);
                game.Click("tran_InviteCode/btn_Confirm");
                // Confirming empty gives the empty code tip; confirming with the friend's code
                // then succeeds.
                Assert.Equal(new[] { "邀请码不能为空!", "设置邀请码成功!" }, game.Tips());
                game.Click("tran_MainPanel/btn_Close");
                game.Click("btn_PlayerInfo");
                Assert.Equal(code, game.Text("txt_InviteCode"));
                game.Click("btn_SetInviteCode");
                // Once a code is set, the invite code button no longer opens its panel.
                Assert.False(game.Shows("tran_InviteCode"));
            }
            using (Game game = new Game(friendPath))
            {
                // Reopening the friend's data path signs them in from the saved token; the prompt
                // shown on this start is dismissed.
                game.Click("btn_Cancel");
                game.Click("btn_PlayerInfo");
                Assert.Equal("邀请人数: 1", game.Text("txt_InviteCount"));
                game.Click("btn_InviteCode");
                Assert.Equal("邀请码: " + code, game.Text("txt_InviteCode"));
                Texture2D qr = (Texture2D)game.Find("rawImg_QRCode").GetComponent<RawImage>().texture;
                byte[] gray = new byte[qr.width * qr.height];
                for (int i = 0; i < gray.Length; i++)
                {
                    // GetPixel puts y = 0 at the bottom, so buffer row i / width is read from y =
                    // height - 1 - i / width to store rows from the top. For a 4 by 4 texture,
                    // index 5 reads pixel (1, 2). The red channel times 255 becomes the gray byte.
                    gray[i] = (byte)(qr.GetPixel(i % qr.width, qr.height - 1 - i / qr.width).r * 255);
                }
                LuminanceSource source = new RGBLuminanceSource(gray, qr.width, qr.height, RGBLuminanceSource.BitmapFormat.Gray8);
                // ZXing must decode the QR image to text ending with the inviteCode query for this
                // code.
                Assert.EndsWith("?inviteCode=" + code, new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text);

                game.Click("btn_Share");
                string png = Path.Combine(game.DataPath, "Pictures", "ZJKE_" + code + ".png");
                Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
                // The share line in the server output must carry this exact image path.
                Assert.Contains(Server.Output.Snapshot(), l => l.StartsWith("WeChatShareImage " + png + " 0 "));
                Assert.False(game.IsOpen(UIFormId.ADForm));

                game.Click("btn_InviteCode");
                Assert.True(game.Shows("btn_Share"));
                game.Click("btn_Mask");
                // Neither sharing nor dismissing the invite panel through btn_Mask opens the ad
                // form.
                Assert.False(game.IsOpen(UIFormId.ADForm));
            }
        }

        [Fact]
        public void RepliesOf500ShowNoCertificationSuccessAndNoConditions()
        {
            using Game game = new Game();
            OpenAsNewUser(game);
            // With an invalid token, the certification confirm shows no tip at all and leaves the
            // panel open.
            Global.UserToken = "expired";
            game.Click("btn_Certification");
            game.Type("inp_RealName", "张三");
            game.Type("tran_Certification/inp_VerifyCode", "110101199001011234");
            game.Click("btn_ConfirmIdentity");
            Assert.Empty(game.Tips());
            Assert.True(game.Shows("tran_Certification"));
            game.Click("tran_Certification/btn_Close");

            game.Click("tran_MainPanel/btn_ApplyExchange");
            game.Click("btn_ApplyMoney_0");
            // The failed condition request leaves zero rows.
            Assert.Equal(0, Count(game, "tran_ItemRulePrefab(Clone)"));
        }
    }
}
