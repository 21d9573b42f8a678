/*
 * Builds and queues the game's HTTP requests to its server. Each Send_ method forms a URL from
 * ServerUrl plus a path and query. It encodes a body laid out as payload&token and hands both to
 * the framework's web request component. It then records the returned serial id with its
 * WebRequestEnum in dicWebRequest, and most methods open the mask form. WebReqMgr reads that
 * dictionary to route each response and closes the mask on success or failure. The payload is
 * JSON, empty, or fixed text. The token part is Global.UserToken, except in the registration,
 * login and test calls, which end with a bare &.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using Converter = GameFramework.Utility.Converter;

namespace ValneVio
{
   
    public static class WebUtility
    {
        /// <summary>
        /// Base address for every request here except the avatar download and the test request.
        /// </summary>
        private const string ServerUrl = "http://api.game.example:81/llk";

        #region 发送请求
        /// <summary>
        /// 发送 注册登录
        /// </summary>
        public static void Send_RegisteredLogin(string phoneNumb, string verificationCode, string password, string inviteCodeFriend = "")
        {
            // All four fields are always sent; inviteCodeFriend is an empty string when no friend
            // code is given.
            var reqJson = new JsonData()
            {
                ["phone"] = phoneNumb
                , ["verificationCode"] = verificationCode
                , ["password"] = password
                , ["inviteCodeFriend"] = inviteCodeFriend,
            };
            // Nothing follows the &, so this body carries no token, unlike the token-bearing calls
            // further down.
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&");
            // AddWebRequest returns a serial id immediately; the response arrives later as a
            // framework event carrying the same id.
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/Registered", dataJson);
            // Dictionary.Add throws if the serial id is already tracked, so each id the framework
            // returns must be new.
            dicWebRequest.Add(serialId, WebRequestEnum.REGISTERED_LOGIN);
            // The mask stays open until WebReqMgr closes it on the matching success or failure
            // event.
            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }
        /// <summary>
        /// 发送 账号密码登录
        /// </summary>
        public static void Send_PhonePwdLogin(string phoneNumb, string password)
        {
            var reqJson = new JsonData()
            {
                ["phone"] = phoneNumb,
                ["password"] = password,
            };
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson)+"&");
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/Login", dataJson);
            // Shares PHONE_LOGIN with the code login below, so response handlers cannot tell the
            // two apart by kind.
            dicWebRequest.Add(serialId, WebRequestEnum.PHONE_LOGIN);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }
        /// <summary>
        /// 发送 账号验证码登录
        /// </summary>
        public static void Send_PhoneCodeLogin(string phoneNumb, string verificationCode = "6666")
        {
            // When no code is passed, the parameter's default string is sent.
            var reqJson = new JsonData()
            {
                ["phone"] = phoneNumb,
                ["verificationCode"] = verificationCode,
            };
            byte[] dataJson = Converter.GetBytes((JsonMapper.ToJson(reqJson) + "&"));
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/Login", dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.PHONE_LOGIN);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 查询签到
        /// </summary>
        public static void Send_QueryDailySignIn(int userId)
        {
            // The user id travels in the query string; the body holds only the token after the &.
            string url = ServerUrl + "/User/SignBillDayWeekDays" + "?id=" + userId.ToString();
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.GET_THIS_WEEK_CHECK_IN_MSG);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 领取签到
        /// </summary>
        public static void Send_SignIn(int userId, int glod)
        {
            // Both the id and the glod amount go in the query; for userId 7 and glod 50 the path
            // ends in ?id=7&gold=50.
            string url = ServerUrl + "/User/SignBill" + "?id=" + userId.ToString() + "&gold=" + glod.ToString();
            // This body has fixed text before the & instead of an empty payload.
            byte[] dataJson = Converter.GetBytes("null&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.DAILY_CHECK_IN);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 获取 用户信息
        /// </summary>
        public static void Send_QueryUserInfo(int userId = 0)
        {
            string url = ServerUrl + "/User/GetUserInfo";
            // A userId of 0, the default, leaves out the id query parameter; any other value is
            // appended, so 12 gives ?id=12.
            if (userId != 0)
            {
                url = ServerUrl + "/User/GetUserInfo" + "?id=" + userId.ToString();
            }
                
            // Both URL variants send the same token-only body.
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.GET_USER_INFO);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 微信登录
        /// </summary>
        public static void Send_WeChatLogin(string authCode)
        {
            // The auth code is sent twice: in the query and as the code field of the JSON body.
            string url = ServerUrl + "/User/WxLogin" + "?code=" + authCode;
            var reqJson = new JsonData()
            {
                ["code"] = authCode
            };
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&");
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.WECHAT_LOGIN);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 日常任务规则
        /// </summary>
        public static void Send_QueryTaskRule(int userId)
        {
            // The body is only the token after the &, with no query parameters.
            string url = ServerUrl + "/User/GetDailyTaskRuleList";
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.DAILY_TASK_RULE);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 头像请求
        /// </summary>
        public static void Send_DownLoadHeadImg()
        {
            // An empty HeadUrl logs an error and returns before anything is queued or the mask
            // opens.
            if (MonoSingleton<GameMgr>.INS.mPlayerInfo.HeadUrl == "")
            {
				UnityGameFramework.Runtime.Log.Error("头像地址为空");
				return;
            }
            // The avatar address is used as the full URL and no body is passed. WebReqMgr turns
            // the returned bytes into the head sprite instead of firing an event.
            int serialId = GameEntry.WebRequest.AddWebRequest(MonoSingleton<GameMgr>.INS.mPlayerInfo.HeadUrl);
            dicWebRequest.Add(serialId, WebRequestEnum.DOWN_LOAD_HEAD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 绑定手机号
        /// </summary>
        public static void Send_BindPhone(string phone, string code)
        {
            // Both values go into the query; for phone P and code C the path ends in
            // ?phone=P&code=C.
            string url = ServerUrl + "/User/UpdPhone" + "?phone=" + phone +"&code="+ code;

            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.SET_PHONE_NUMB);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 退出登录
        /// </summary>
        public static void Send_LoginOut()
        {
            string url = ServerUrl + "/User/LoginOut";
            byte[] dataJson = Converter.GetBytes("xxxx" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            // On success, WebReqMgr closes every form and reopens the launch form for this kind
            // before firing the event.
            dicWebRequest.Add(serialId, WebRequestEnum.LOGIN_OUT);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 请求验证码
        /// </summary>
        public static void Send_ReqVerifyCode(string phoneNumb)
        {
            // The phone number is the only query parameter; the body has the fixed text and the
            // token.
            string url = ServerUrl + "/User/GetVerificationCode" + "?phone=" + phoneNumb;
            byte[] dataJson = Converter.GetBytes("xxxx" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.GET_MSG_CODE);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 绑定实名认证
        /// </summary>
        public static void Send_BindRealIdentity(string name, string id)
        {
            var reqJson = new JsonData()
            {
                ["name"] = name
                , ["idCard"] = id
            };

            // The JSON payload and the token are joined by &, giving
            // {"name":...,"idCard":...}&token.
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/UpdUserAttes", dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.IDENTITY);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 修改密码
        /// </summary>
        public static void Send_RevisePwd( string pwd, string code)
        {
            var reqJson = new JsonData()
            {
                ["password"] = pwd,
                ["code"] = code
            };
            // Same payload&token layout as the identity call, with password and code as the
            // fields.
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/UpdPassword", dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.REVISE_PWD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 提现规则
        /// </summary>
        public static void Send_GetExchangeCashRule()
        {
            string url = ServerUrl + "/User/GetWithdrawalRules";
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            // Takes no arguments; the reply is routed under EXCHANGE_CASH_RULE.
            dicWebRequest.Add(serialId, WebRequestEnum.EXCHANGE_CASH_RULE);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 获取提现记录
        /// </summary>
        public static void Send_GetExchangeCashRecord(int userId)
        {
            // For userId 3, the path ends in /User/GetUserWithdraw?id=3.
            string url = ServerUrl + "/User/GetUserWithdraw" + "?id=" + userId.ToString();
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.EXCHANGE_CASH_RECORD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 申请提现
        /// </summary>
        public static void Send_ApplyExchange(int userId, int wid)
        {
            // The query key here is userId, not id as in the other per-user calls.
            string url = ServerUrl + "/User/UserWithdraw" + "?userId=" + userId.ToString() + "&wid=" + wid.ToString();
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.APPLY_EXCHANGE_CASH);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 游戏胜利上传数据
        /// </summary>
        public static void Send_GameWinReward(int userId, int checkPoint, int cpLevel, int isLookAD)
        {
            // Field names differ from parameter names: userId goes out as id, and isLookAD as
            // isSeeVideo.
            var reqJson = new JsonData()
            {
                ["id"] = userId  
                ,["checkPoint"] = checkPoint
                ,["cpLevel"] = cpLevel
                ,["isSeeVideo"] = isLookAD
            };
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(ServerUrl + "/User/CustomsClearanceReward", dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.GAME_SUCC_REWARD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 检查提现条件
        /// </summary>
        public static void Send_ExchangeConditionCheck(int ruleId)
        {
            // The reply kind is EXCHANGE_CASH_RULE_CHECK, distinct from the rule list's
            // EXCHANGE_CASH_RULE, so handlers can tell the two apart.
            string url = ServerUrl + "/User/UserWithdrawCheck" + "?wid=" + ruleId.ToString();
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.EXCHANGE_CASH_RULE_CHECK);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 观看广告奖励
        /// </summary>
        public static void Send_WatchAD_DealyGameTimer(int userId, int checkPoint)
        {
            // Both userId and checkPoint go in the query, for example ?id=5&checkPoint=2.
            string url = ServerUrl + "/User/ViewAdsClearance" + "?id=" + userId.ToString() + "&checkPoint=" + checkPoint.ToString();
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.DELAY_AWARD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 更新 Token
        /// </summary>
        public static void Send_UpdateToken()
        {
            // Sends the current Global.UserToken; the reply is routed as UPDATE_TOKEN, and this
            // method does not write a token back.
            string url = ServerUrl + "/User/RefreshToken";
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.UPDATE_TOKEN);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 绑定 微信
        /// </summary>
        public static void Send_BindWeChat(string code)
        {
            // The code goes in the query; the body is the fixed text and the token.
            string url = ServerUrl + "/User/UpdOpenid" + "?code=" + code;
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.BIND_WECHAT);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 领取 任务奖励
        /// </summary>
        public static void Send_ReceiveTaskAward(int userId, int taskId)
        {
            // The task id is sent under the query key dailyTaskId.
            string url = ServerUrl + "/User/CustomsDailyTaskReward" + "?id=" + userId.ToString() + "&dailyTaskId=" + taskId.ToString();
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.TASK_REWARD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 通用 看广告
        /// </summary>
        public static void Send_NormalWatchAD()
        {
            // The body is only the &token, with no query parameters.
            string url = ServerUrl + "/User/SeeAds";
            byte[] dataJson = Converter.GetBytes("&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.WATCH_AD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 普通用户 填写 邀请码
        /// </summary>
        public static void Send_SetInviteCode(string code)
        {
            // Unlike registration, which puts inviteCodeFriend in the JSON body, this sends the
            // code as a query parameter, with the token in the body.
            string url = ServerUrl + "/User/UpdInviteCodeFriend" + "?code=" + code;
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.SET_INVITE_CODE);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 代言人 填写 邀请码
        /// </summary>
        public static void Send_ReceiveSetInviteCodeAward(int gold)
        {
            // The gold amount comes from the caller and is sent as the gold query parameter.
            string url = ServerUrl + "/User/BeFriendCodeReward" + "?gold=" + gold.ToString();
            byte[] dataJson = Converter.GetBytes("x" + "&" + Global.UserToken);
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            dicWebRequest.Add(serialId, WebRequestEnum.SET_INVITECODE_AWARD);

            MonoSingleton<UIMgr>.INS.OpenUIForm(UIFormId.DefaulMaskForm);
        }

        /// <summary>
        /// 发送 测试请求用
        /// </summary>
        public static void Send_TestWebReq()
        {
            // Targets a separate host instead of ServerUrl, and unlike the other senders it opens
            // no mask form.
            string url = "http://test.game.example:8702/h5/Advisit/add";
           
            // Only userId comes from game state; the other four fields are fixed numbers.
            var reqJson = new JsonData()
            {
                ["userId"] = MonoSingleton<GameMgr>.INS.mPlayerInfo.UserId
                 ,["appId"] = 6
                 ,["skdId"] = 2
                 ,["advertiseId"] = 8
                 ,["advisitType"] = 1
            };
            byte[] dataJson = Converter.GetBytes(JsonMapper.ToJson(reqJson) + "&");
            int serialId = GameEntry.WebRequest.AddWebRequest(url, dataJson);
            // The response is still routed through dicWebRequest, as TEST_WEB_REQ.
            dicWebRequest.Add(serialId, WebRequestEnum.TEST_WEB_REQ);
        }
        #endregion
        /// <summary>
        /// Maps framework serial ids to request kinds. The senders above add entries, and WebReqMgr
        /// reads them and removes them when a success event arrives.
        /// </summary>
        public static Dictionary<int, WebRequestEnum> dicWebRequest = new Dictionary<int, WebRequestEnum>();

    }
}
