/*
 * Handles calls coming from the Android layer: a WeChat authorization code goes to the bind
 * request or the login request depending on GameMgr's IsBindWeChat flag, and reward-ad results
 * become a watch-ad request, a reward or failure UI notify event, or the closing of the default
 * mask form.
 */
namespace ValneVio
{
    using UnityEngine;
    using UnityGameFramework.Runtime;
    public class AndroidCallBack:MonoBehaviour
    {
        public void AndroidCallWeChatAuth(string authCode)
        {

            Log.Info(("android To Unity WeChat Auth Code： " + authCode));

            if(MonoSingleton<GameMgr>.INS.IsBindWeChat)
            {
                WebUtility.Send_BindWeChat(authCode);
            }
            else
            {
                WebUtility.Send_WeChatLogin(authCode);
            }
          

        } 

        public void AndroidCallRewardAdvertising()
        {
            // The test request goes out on every reward callback, before either branch is taken.
            WebUtility.Send_TestWebReq();
            if(MonoSingleton<GameMgr>.INS.IsNormalWatchAD)
            {
                WebUtility.Send_NormalWatchAD();
            }
            else
            {
                GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_REWARD_AD,"", null));
            }
           
        }

        public void AndroidCallRewardAdvertisingLoaded(string isSucc)
        {
            UnityGameFramework.Runtime.Log.Info("广告是否加载成功 " + isSucc);
            // The mask form is closed whatever isSucc says; the value is only logged.
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
        }

        public void AndroidCallRewardAdvertisingFail()
        {
            GameEntry.Event.Fire(this, UINotifyEventArgs.Create(UINotifyEvent.NOTIFY_REWARD_AD_FAIL,"", null));
        }
    }



}
