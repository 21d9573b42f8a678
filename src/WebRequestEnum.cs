/*
 * Int ids for web requests: UNKNOWN is 0 and the requests run from 101 to 130 with no gaps, each
 * value written out.
 */
namespace ValneVio
{
    public enum WebRequestEnum
    {
        UNKNOWN = 0, // 未知

        REGISTERED_LOGIN = 101,//游客登录
        PHONE_LOGIN = 102,   //验证码登录
        GET_USER_INFO = 103,//获取玩家信息
        DAILY_CHECK_IN = 104,//每日签到
        DELAY_AWARD = 105,//领取金钱
        GOLD_AWARD = 106,//领取秒倍金钱
        DAILY_TASK_RULE = 107,
        INVITE_FRIENDS = 108,//好友邀请
        GET_THIS_WEEK_CHECK_IN_MSG = 109,
        GET_MSG_CODE = 110, //获取验证码
        LOGIN_OUT = 111, //退出登录

        /// <summary>
        /// Numbering continues at 112 after the blank line, so the gap is only visual.
        /// </summary>
        SET_INVITE_CODE = 112,   //设置邀请码
        SET_PHONE_NUMB = 113,    //绑定手机号
        SET_WECHAT = 114,    //绑定微信号
        IDENTITY = 115,    //实名
        REVISE_PWD = 116,    //修改密码
        REST_PWD =117,     //重设密码
        WECHAT_LOGIN =118, //微信登录
        /// <summary>
        /// Entries from here on have no comments, but values still rise by one.
        /// </summary>
        DOWN_LOAD_HEAD = 119,
        EXCHANGE_CASH_RULE = 120,
        EXCHANGE_CASH_RECORD = 121,
        EXCHANGE_CASH_RULE_CHECK =122,
        APPLY_EXCHANGE_CASH = 123,
        GAME_SUCC_REWARD = 124,
        UPDATE_TOKEN = 125,
        BIND_WECHAT = 126,
        TASK_REWARD = 127,
        WATCH_AD = 128,
        SET_INVITECODE_AWARD = 129,
        /// <summary>
        /// The highest id in use is 130, so a new entry would take 131.
        /// </summary>
        TEST_WEB_REQ = 130,
    }
}
