/*
 * Byte-based modes, where Survival is 0, which makes it the default.
 */
namespace ValneVio
{
    public enum GameMode : byte
    {
        Survival = 0,
    }
}
