/*
 * Int ids for UI notifications in the 6000s, with UNKNOWN as 0.
 */
namespace ValneVio
{
    public enum UINotifyEvent
    {
        UNKNOWN = 0,

        NOTIFY_MSG = 6001,

        /// <summary>
        /// Result events follow at 6002 to 6010, each value set explicitly.
        /// </summary>
        REAL_NAME_SUCC = 6002,
        REVISE_PWD_SUCC = 6003,
        NOTIFY_EXCHANGE_CASH_RECORD = 6004,
        NOTIFY_EXCHANGE_CASH_RULE = 6005,
        NOTIFY_EXCHANGE_CASH_RULE_CHECK =6006,
        NOTIFY_REWARD_AD = 6007,
        NOTIFY_SET_INVITE_CODE_SUCC = 6008,
        NOTIFY_SET_INVITE_CODE_FAILL= 6009,
        NOTIFY_REWARD_AD_FAIL = 6010,
    }
}
