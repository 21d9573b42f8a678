/*
 * Turns a successful framework web request into a game event. Create takes an instance from
 * ReferencePool, copies the serial id and URI from the success arguments, tags it with a request
 * kind, and decodes the response bytes into RespData. Clear puts every field back to its default
 * so the pooled instance can be reused.
 */
using System;
using GameFramework;
using GameFramework.Event;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    public sealed class WebRequestEventArgs : GameEventArgs
    {

        /// <summary>
        /// Sets the same defaults as Clear, except RespData, which keeps its default of null.
        /// </summary>
        public WebRequestEventArgs()
        {
            SerialId = 0;
            WebRequestUri = null;
            UserData = null;
            WebReqEnum = WebRequestEnum.UNKNOWN;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public static readonly int EventId = typeof(WebRequestEventArgs).GetHashCode();

        /// <summary>
        /// 编号
        /// </summary>
        public override int Id
        {
            // EventId is the type's hash code, computed once when the class initializes, so all
            // instances share one id.
            get { return EventId; }
        }

        /// <summary>
        /// 获取请求信息的序列编号。
        /// </summary>
        public int SerialId
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取请求信息的远程地址。
        /// </summary>
        public string WebRequestUri
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取用户自定义数据。
        /// </summary>
        public object UserData
        {
            get;
            private set;
        }


        /// <summary>
        /// 请求方式
        /// </summary>
        public WebRequestEnum WebReqEnum { get; private set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public string RespData { get; private set; }

        /// <summary>
        /// 创建请求事件 
        /// </summary>
        /// <param name="webReqEnum">请求类型</param>
        public static WebRequestEventArgs Create(WebRequestSuccessEventArgs e, WebRequestEnum webReqEnum)
        {
            // Create never sets UserData, so it stays null from the constructor or the last Clear.
            WebRequestEventArgs eventArgs = ReferencePool.Acquire<WebRequestEventArgs>();
            eventArgs.SerialId = e.SerialId;
            eventArgs.WebRequestUri = e.WebRequestUri;
            eventArgs.WebReqEnum = webReqEnum;
            // The whole response body is decoded to text at once, and the result is stored in
            // RespData.
            eventArgs.RespData = Utility.Converter.GetString(e.GetWebResponseBytes());
            return eventArgs;
        }

        /// <summary>
        /// Called when the instance goes back to the reference pool. RespData is reset as well, so
        /// an old response cannot leak into the next event.
        /// </summary>
        public override void Clear()
        {
            SerialId = 0;
            WebRequestUri = null;
            UserData = null;
            WebReqEnum = WebRequestEnum.UNKNOWN;
            RespData = null;
        }

    }
}
