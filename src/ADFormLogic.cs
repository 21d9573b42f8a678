/*
 * Shows the player's invite code and a generated QR code, and closes when the mask is clicked. The
 * share button captures the img region and passes the result to the WeChat image share, then
 * closes the form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio {
    public class ADFormLogic : UGuiForm {
        protected override void OnInit(object userData) {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData) {
            base.OnOpen(userData);
            //初始化邀请码
            transform.FindText("txt_InviteCode").text = "邀请码: " + MonoSingleton<GameMgr>.INS.mPlayerInfo.InvitaitionCode;
            //创建二维码
            GetComponent<CreatQR>().Btn_CreatQr(transform.FindRawImg("rawImg_QRCode"));
            //ui事件
            transform.FindButton("btn_Mask").AddListenerClick(() => {
                MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.ADForm);
            });
            //截屏分享图片
            var btn_Share = transform.FindButton("btn_Share");
            // The share button is switched back on at every open because its own click hides it
            // before the capture starts.
            btn_Share.gameObject.SetActive(true);
            btn_Share.AddListenerClick(() => {
                btn_Share.gameObject.SetActive(false);
                // The capture callback receives an object that is cast to string, so CaptureByUI
                // must hand back a string. The form closes only after the share call has been
                // made.
                MonoSingleton<GameMgr>.INS.CaptureByUI(transform.FindRectTran("img"), objTextureUrl => {
                    MonoSingleton<GameMgr>.INS.CallWeChatShareImage((string)objTextureUrl);
                    MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.ADForm);
                });

            });
        }

        protected override void OnClose(bool isShutdown, object userData) {
            base.OnClose(isShutdown, userData);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds) {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }
    }
}
