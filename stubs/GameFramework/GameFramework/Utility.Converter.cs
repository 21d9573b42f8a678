// Stand-in for GameFramework's Utility.Converter: string <-> UTF-8 bytes.
using System.Text;

namespace GameFramework
{
    public static partial class Utility
    {
        public static class Converter
        {
            public static byte[] GetBytes(string value)
            {
                return Encoding.UTF8.GetBytes(value);
            }

            public static string GetString(byte[] value)
            {
                return Encoding.UTF8.GetString(value);
            }
        }
    }
}
