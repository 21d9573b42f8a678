/*
 * Four directions, with UNKNOWN as 0.
 */
namespace ValneVio
{
    public enum DirEnum
    {
        UNKNOWN = 0,

        UP = 1,
        DOWN = 2,
        LEFT = 3,
        RIGHT = 4,
        /// <summary>
        /// One more than RIGHT.
        /// </summary>
        COUNT = 5,
    }
}
