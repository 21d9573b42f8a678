// Stand-in for the game's web server: draws a WeChat user's head picture and encodes it as PNG.
using System.IO.Compression;

namespace GameServer
{
    public static class HeadImage
    {
        private const int Size = 60;
        private static readonly uint[] CrcTable = MakeCrcTable();

        /// <summary>A light disc on a background whose colour follows the user id.</summary>
        public static byte[] Make(int id)
        {
            byte r = (byte)(80 + id * 53 % 150), g = (byte)(80 + id * 97 % 150), b = (byte)(80 + id * 31 % 150);
            var rgb = new byte[Size * Size * 3];
            for (int y = 0; y < Size; y++)
            {
                for (int x = 0; x < Size; x++)
                {
                    int dx = x - Size / 2, dy = y - Size / 2;
                    bool disc = dx * dx + dy * dy < Size * Size / 9;
                    int i = (y * Size + x) * 3;
                    rgb[i] = disc ? (byte)255 : r;
                    rgb[i + 1] = disc ? (byte)240 : g;
                    rgb[i + 2] = disc ? (byte)220 : b;
                }
            }
            return Encode(Size, Size, rgb);
        }

        /// <summary>8-bit RGB PNG: signature, IHDR, one zlib IDAT of unfiltered rows, IEND.</summary>
        public static byte[] Encode(int width, int height, byte[] rgb)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

            var ihdr = new byte[13];
            PutBigEndian(ihdr, 0, (uint)width);
            PutBigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 2;   // colour type: RGB
            WriteChunk(png, "IHDR", ihdr);

            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Optimal, leaveOpen: true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);   // filter: none
                    z.Write(rgb, y * width * 3, width * 3);
                }
            }
            WriteChunk(png, "IDAT", idat.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBigEndian(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);

            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = CrcTable[(crc ^ head[i]) & 0xFF] ^ (crc >> 8);
            foreach (byte x in data) crc = CrcTable[(crc ^ x) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            PutBigEndian(tail, 0, crc ^ 0xFFFFFFFF);
            s.Write(tail);
        }

        private static void PutBigEndian(byte[] buf, int at, uint v)
        {
            buf[at] = (byte)(v >> 24);
            buf[at + 1] = (byte)(v >> 16);
            buf[at + 2] = (byte)(v >> 8);
            buf[at + 3] = (byte)v;
        }

        private static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
