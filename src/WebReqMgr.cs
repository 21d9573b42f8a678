/*
 * Turns the framework's web request success and failure events into game reactions. It closes the
 * loading mask, logs the address without its query, and looks up the serial id that WebUtility
 * stored. Avatar downloads become the player's head sprite. Every other tracked request is
 * re-fired as a WebRequestEventArgs carrying its request kind and is then untracked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGameFramework.Runtime;
using GameFramework.Event;
using LitJson;

namespace ValneVio
{
    /// <summary>
    /// 网页请求管理器
    /// </summary>
    public class WebReqMgr : MonoSingleton<WebReqMgr>
    {
        /// <summary>
        /// Call this before any request is sent, or its response is missed; OnDispose removes the
        /// same two handlers.
        /// </summary>
        public void OnInit()
        {
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(WebRequestFailureEventArgs.EventId, OnWebRequestFailure);
        }

        public void OnDispose()
        {
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(WebRequestFailureEventArgs.EventId, OnWebRequestFailure);
        }

        private static string StripQuery(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return uri;
            }
            int index = uri.IndexOf('?');
            // For example, a/b?id=3 becomes a/b; a null or empty address is returned unchanged.
            return index < 0 ? uri : uri.Substring(0, index);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            UnityGameFramework.Runtime.Log.Info("OnWebRequestSuccess  " + StripQuery(ne.WebRequestUri));

            // 下载头像的请求单独走
            if (WebUtility.dicWebRequest.ContainsKey(ne.SerialId) && WebUtility.dicWebRequest[ne.SerialId] == WebRequestEnum.DOWN_LOAD_HEAD)
            {
                // 头像下载
                byte[] data = ne.GetWebResponseBytes();
                Texture2D tex = new Texture2D(60, 60);
                // LoadImage resizes the 60×60 texture to the downloaded image's size, so the
                // sprite rect built from tex.width and tex.height covers the whole picture.
                tex.LoadImage(data);
                Sprite tempSprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), Vector2.zero);    // 设置图片中心为（0，0）

                MonoSingleton<GameMgr>.INS.mPlayerInfo.SetHeadSprite(tempSprite);
                return;
            }
            else
            {
                // Logout resets the UI to the launch form and then still falls through to the
                // generic dispatch below.
                if (WebUtility.dicWebRequest.ContainsKey(ne.SerialId) && WebUtility.dicWebRequest[ne.SerialId] == WebRequestEnum.LOGIN_OUT)
                {
                    MonoSingleton<UIMgr>.INS.CloseAllUIForm();
                    MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.LaunchForm);
                }

                if (WebUtility.dicWebRequest.ContainsKey(ne.SerialId))
                {
                    var reqEnum = WebUtility.dicWebRequest[ne.SerialId];
                    // Listeners tell responses apart by the request kind; the entry is removed
                    // afterwards.
                    GameEntry.Event.Fire(this, WebRequestEventArgs.Create(ne, reqEnum));
                    WebUtility.dicWebRequest.Remove(ne.SerialId);
                }
            }
        }

        private void OnWebRequestFailure(object sender, GameEventArgs e)
        {
            WebRequestFailureEventArgs ne = (WebRequestFailureEventArgs)e;
            UnityGameFramework.Runtime.Log.Info("OnWebRequestFailure " + StripQuery(ne.WebRequestUri));

            // Failures only log and close the mask; no event is fired and the entry is left as is.
            MonoSingleton<UIMgr>.INS.CloseUIForm(UIFormId.DefaulMaskForm);
        }
    }

}
