/*
 * Player profile. The constructor sets defaults, with placeholder texts for no phone and no friend
 * code. SetUserInfo overwrites most fields from the server's user JSON, and SetUserId and
 * SetHeadSprite each set one field afterwards.
 */
using LitJson;
using UnityEngine;

namespace ValneVio
{
    /// <summary>
    /// 玩家数据: the user object of GetUserInfo. An offline player (test entry) keeps the defaults.
    /// </summary>
    public class PlayerInfo
    {
        public bool IsOnline { get; private set; }
        public int UserId { get; private set; }
        public string UserName { get; private set; }
        /// <summary>
        /// "未绑定" when no phone is bound; callers test for that text.
        /// </summary>
        public string PhoneNumber { get; private set; }
        public string HeadUrl { get; private set; }
        public Sprite HeadSprite { get; private set; }
        public int Gold { get; private set; }
        /// <summary>
        /// 可提现余额 (元)
        /// </summary>
        public double ExchangeMoneys { get; private set; }
        public int CurrCheckPoint { get; private set; }
        /// <summary>
        /// Empty when WeChat is not bound.
        /// </summary>
        public string WeChatOpenId { get; private set; }
        /// <summary>
        /// 自己的邀请码
        /// </summary>
        public string InvitaitionCode { get; private set; }
        /// <summary>
        /// 填写的好友邀请码, "未填写" when none; callers test for that text.
        /// </summary>
        public string FillInInviteCode { get; private set; }
        public int InviteCount { get; private set; }
        public bool Certification { get; private set; }
        public bool IsOpenShareFunc { get; private set; }
        public bool IsOpenExchangeFunc { get; private set; }
        public string AppVersion { get; private set; }

        /// <summary>
        /// Gold, ExchangeMoneys, InviteCount and the four flags keep 0 and false. CurrCheckPoint
        /// starts at 1. AppVersion comes from Application.version and no method here changes it.
        /// </summary>
        public PlayerInfo(bool isOnline)
        {
            IsOnline = isOnline;
            UserId = 0;
            UserName = "";
            PhoneNumber = "未绑定";
            HeadUrl = "";
            CurrCheckPoint = 1;
            WeChatOpenId = "";
            InvitaitionCode = "";
            FillInInviteCode = "未填写";
            AppVersion = Application.version;
        }

        public void SetUserId(int userId)
        {
            UserId = userId;
        }

        public void SetHeadSprite(Sprite headSprite)
        {
            HeadSprite = headSprite;
        }

        /// <summary>
        /// Null changes nothing. Otherwise every key is read without a check, so a missing key or a
        /// value that fails to parse throws partway through, and the fields set before it keep
        /// their new values. Values go through ToString and then Parse, so a JSON number and a
        /// numeric string both work, and bool.Parse takes the "True" that a JSON boolean prints as
        /// well as "true".
        /// </summary>
        public void SetUserInfo(JsonData jsonData)
        {
            if (jsonData == null)
            {
                return;
            }
            UserId = int.Parse(jsonData["id"].ToString());
            UserName = jsonData["userName"].ToString();
            string phone = jsonData["phone"].ToString();
            // An empty phone from the server becomes the same placeholder the constructor sets, so
            // callers have only one text to test for.
            PhoneNumber = phone == "" ? "未绑定" : phone;
            HeadUrl = jsonData["headUrl"].ToString();
            Gold = int.Parse(jsonData["gold"].ToString());
            ExchangeMoneys = double.Parse(jsonData["money"].ToString());
            CurrCheckPoint = int.Parse(jsonData["checkPoint"].ToString());
            WeChatOpenId = jsonData["openid"].ToString();
            InvitaitionCode = jsonData["inviteCode"].ToString();
            string inviteCodeFriend = jsonData["inviteCodeFriend"].ToString();
            // The same placeholder rule as the phone: an empty friend code becomes "未填写".
            FillInInviteCode = inviteCodeFriend == "" ? "未填写" : inviteCodeFriend;
            InviteCount = int.Parse(jsonData["inviteCount"].ToString());
            Certification = bool.Parse(jsonData["certification"].ToString());
            IsOpenShareFunc = bool.Parse(jsonData["isOpenShare"].ToString());
            // The JSON key isOpenWithdraw feeds IsOpenExchangeFunc; the key and the property have
            // different names.
            IsOpenExchangeFunc = bool.Parse(jsonData["isOpenWithdraw"].ToString());
        }
    }
}
