/*
 * Ids for visual effects, where UNKNOWN is 0 and the rest start at 1001.
 */
namespace ValneVio
{
    public enum EffectEnum
    {
        UNKNOWN = 0,

        SELECTED_FRUIT = 1001,
        EXPLOSION = 1002,
        LINE = 1003,
        LINK_POINT = 1004,
        SIGN_IN_GOLD = 1005,
    }
}
