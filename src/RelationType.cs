/*
 * Byte-sized relation kinds, with Unknown at 0 as the default.
 */
namespace ValneVio
{
    public enum RelationType : byte
    {
        Unknown,
        Friendly,
        Neutral,
        Hostile
    }
}
