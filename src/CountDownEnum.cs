/*
 * Ids for countdown timers, numbered 5001 to 5006 in int range.
 */
namespace ValneVio
{
    public enum CountDownEnum
    {
        SET_BIND_PHONE_CODE = 5001,
        SET_BIND_REAL_ID = 5002,
        SET_NEW_PWD = 5003,
        VERIFY_CODE_LOGIN = 5004,
        REGISTER_LOGIN = 5005,
        WATCH_AD = 5006,
    }
}
