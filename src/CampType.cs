/*
 * Byte-sized side labels, where Unknown is 0 and so the default.
 */
namespace ValneVio
{
    public enum CampType : byte
    {
        Unknown,
        Player,
        Enemy,
        Neutral,
        Player2,
        Enemy2,
        Neutral2,
    }
}
