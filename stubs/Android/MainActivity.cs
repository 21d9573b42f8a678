// Stand-in for the game's Android activity: WeChat sign-in and share, the pictures folder, media scan.
using System;
using System.IO;
using System.Security.Cryptography;
using com.unity3d.player;
using UnityEngine;

namespace com.fruitLianLianKan.ZJKE
{
    public class MainActivity
    {
        // This device's WeChat account; the auth code carries it with a fresh nonce.
        private const string WeChatAccount = "wechat-device";

        public void LoginWeChat()
        {
            string code = "wx." + WeChatAccount + "." + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
            UnityPlayer.UnitySendMessage("AndroidCallBack", "AndroidCallWeChatAuth", code);
        }

        public void WeChatShareImage(string url, int scene, string openId)
        {
            Console.WriteLine("WeChatShareImage " + url + " " + scene + " " + openId);
        }

        public void ScanFile(string path)
        {
            Console.WriteLine("ScanFile " + path);
        }

        public string GetImgUrl()
        {
            string folder = Path.Combine(Application.persistentDataPath, "Pictures");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
