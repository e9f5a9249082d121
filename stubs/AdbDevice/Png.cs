// Stand-in for the phone's screen capture (part of the adb stand-in): the screen is .adb/screen.png in
// the device folder when given, else a drawn portrait screen (status bar, a row of app tiles per
// installed package) written as a PNG.
using System.IO.Compression;

namespace AdbDevice
{
    public static class Png
    {
        public static byte[] Screen()
        {
            string given = Path.Combine(Device.State, "screen.png");
            if (File.Exists(given)) return File.ReadAllBytes(given);
            const int w = 360, h = 640;
            int apps = Device.Packages(true, false).Count;
            byte[] raw = new byte[h * (w * 3 + 1)];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = y * (w * 3 + 1) + 1 + x * 3;
                    bool bar = y < 24, tile = y >= 60 && (y - 60) % 90 < 64 && (y - 60) / 90 * 4 + x / 90 < apps && x % 90 >= 13 && x % 90 < 77;
                    raw[i] = (byte)(bar ? 20 : tile ? 240 : 30 + y * 60 / h);
                    raw[i + 1] = (byte)(bar ? 20 : tile ? 160 : 80 + y * 80 / h);
                    raw[i + 2] = (byte)(bar ? 20 : tile ? 40 : 140 + y * 60 / h);
                }
            using MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            using (MemoryStream z = new MemoryStream())
            {
                using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
                Chunk(png, "IDAT", z.ToArray());
            }
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Be(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        private static void Be(byte[] b, int at, int v) => Be(b, at, (uint)v);

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            Be(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xffffffff;
            foreach (byte x in head.Skip(4).Concat(data))
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            Be(tail, 0, ~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }
}
