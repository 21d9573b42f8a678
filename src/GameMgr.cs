/*
 * Singleton MonoBehaviour that holds the current player data and calls into the Android activity.
 * Start caches the activity from UnityPlayer, and later calls use it for WeChat login, sharing,
 * the save path and file scanning. OnInit or UpdateUserInfo create the PlayerInfo. CaptureByUI
 * starts a coroutine that resizes a RectTransform, reads that screen area into a PNG named after
 * the player's invitation code, saves it under a folder the activity returns, and passes the path
 * to a callback. Start and player data must both exist before the share and capture methods run.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public class GameMgr : MonoSingleton<GameMgr>
    {
        /// <summary>
        /// 玩家数据
        /// </summary>
        public PlayerInfo mPlayerInfo;

        /// <summary>
        /// 是否绑定微信
        /// </summary>
        public bool IsBindWeChat { get; set; }

        /// <summary>
        /// 是否是一键登录
        /// </summary>
        public bool IsOnline { get; private set; }

        /// <summary>
        /// 是否是观看普通广告
        /// </summary>
        public bool IsNormalWatchAD { get; set; }

        /// <summary>
        /// Handle to the Java UnityPlayer class, used only in Start to fetch the current activity.
        /// </summary>
        AndroidJavaClass jc;
        /// <summary>
        /// Current Android activity. It is set in Start and stays null before that; the share and
        /// capture paths call it directly.
        /// </summary>
        AndroidJavaObject jo;

        // Start is called before the first frame update
        void Start()
        {
            IsBindWeChat = false;
            IsNormalWatchAD = false;

            Log.Info(" init AndroidJavaClass");

            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        /// <summary>
        /// 初始化玩家数据
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isOnline"></param>
        public void OnInit(int userId, bool isOnline)
        {
            // Only the one-key login path stores a user id. The other path builds PlayerInfo with
            // false and no id.
            if (isOnline)
            {
                //一键登录
                mPlayerInfo = new PlayerInfo(true);
                mPlayerInfo.SetUserId(userId);
            }
            else
            {
                mPlayerInfo = new PlayerInfo(false);
            }
            IsOnline = isOnline;
        }

        /// <summary>
        /// 更新玩家数据
        /// </summary>
        /// <param name="jsonData"></param>
        public void UpdateUserInfo(JsonData jsonData)
        {
            // Creates a non-online PlayerInfo when OnInit has not run, so user JSON can arrive
            // first.
            if (mPlayerInfo == null)
            {
                mPlayerInfo = new PlayerInfo(false);
            }
            mPlayerInfo.SetUserInfo(jsonData);
            //更新头像
            WebUtility.Send_DownLoadHeadImg();
        }


        /// <summary>
        /// 获取微信 进行授权绑定
        /// </summary>
        public void CallWeChatAuth()
        {
            // Does nothing if Start has not yet cached the activity.
            if (jo != null)
            {
                jo.Call("LoginWeChat");
            }
        }

        /// <summary>
        /// 微信分享 图片url 
        /// </summary>
        /// <param name="shareImgUrl"></param>
        public void CallWeChatShareImage(string shareImgUrl)
        {
            Log.Info("微信分享图片地址 " + shareImgUrl);
            // Needs both the activity and mPlayerInfo to be set, because the open id is read here.
            jo.Call("WeChatShareImage", shareImgUrl, 0, mPlayerInfo.WeChatOpenId);
        }

        /// <summary>
        /// 播放广告
        /// </summary>
        public void CallRewardAdvertising()
        {
            // A new Java object is created for each call and disposed right after the call.
            AndroidJavaObject JlGG = new AndroidJavaObject("com.fruitLianLianKan.ZJKE.AD_SDK");
            JlGG.Call("JiLiGuangGao");
            JlGG.Dispose();
        }

        /// <summary>
        /// 截图分享
        /// </summary>
        /// <param name="rectT">需要截图区域</param>
        /// <param name="callback">回调</param>
        public void CaptureByUI(RectTransform rectT, System.Action<object> callback)
        {
            StartCoroutine(CaptureByUI_IE(rectT, callback));
        }

        private IEnumerator CaptureByUI_IE(RectTransform UIRect, System.Action<object> callback)
        {
            // Yields once, so the resize happens after CaptureByUI returns rather than inside it.
            yield return new WaitForSeconds(0);
            // Forces a fixed 720x1280 size. The wait for end of frame lets the new size render
            // before pixels are read.
            UIRect.sizeDelta = new Vector2(720, 1280);
            yield return new WaitForEndOfFrame();
            int width = (int)UIRect.rect.width;
            int height = (int)UIRect.rect.height;

            Log.Info(width.ToString() + "  " + height.ToString());
            Texture2D screenTure = new Texture2D(width, height, TextureFormat.RGB24, false);//创建纹理
            // Lower-left corner of the capture area. For example, position x 360 with rect xMin
            // -360 gives pox 0.
            float  pox= UIRect.transform.position.x + UIRect.rect.xMin;
            float  poy = UIRect.transform.position.y + UIRect.rect.yMin;

            //读取屏幕像素信息并存储为纹理数据，
            screenTure.ReadPixels(new Rect(pox, poy, width, height), 0, 0);
            screenTure.Apply();
            yield return new WaitForEndOfFrame();

            //获取本地存储路径 并进行分享处理
            string saveInvitationHead = jo.Call<string>("GetImgUrl");
            // For example, a folder "dir" and invitation code ABC give "dir/ZJKE_ABC.png".
            string imgSaveUrl = saveInvitationHead + "/ZJKE_" + MonoSingleton<GameMgr>.INS.mPlayerInfo.InvitaitionCode + ".png";

            Log.Info("imgSaveUrl " + imgSaveUrl);

            //截图本地存储之前 先判断是否存在
            if (System.IO.Directory.Exists(imgSaveUrl))
            {
                System.IO.Directory.Delete(imgSaveUrl);  //删除文件
            }

            //将Texture导出为图片   
            System.IO.File.WriteAllBytes(imgSaveUrl, screenTure.EncodeToPNG());
            // The texture is no longer needed once it is encoded, so it is destroyed to free its
            // memory.
            Destroy(screenTure);
            // Passes the saved path to the activity's ScanFile method.
            jo.Call("ScanFile", imgSaveUrl);
            yield return new WaitForEndOfFrame();

            //回调给Lua处理分享图片
            if (callback != null)
            {
                callback(imgSaveUrl);
            }

        }


    }
}
