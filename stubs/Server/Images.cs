// Stand-in for the images of the outside pages (thumbnails, avatars, certificates) and the thumbnail analyser's heatmaps: a small grayscale JPEG writer and a PNG/JPEG size reader.
using System;
using System.IO;
using System.Linq;
using System.Numerics;

namespace ElroTra.Stubs.Server
{
    public static class Images
    {
        // Baseline grayscale JPEG; each 8x8 block is one flat tone (0-255) given by tone(blockX, blockY).
        public static byte[] Jpeg(int width, int height, Func<int, int, int> tone)
        {
            var o = new MemoryStream();
            void Segment(byte marker, byte[] body)
            {
                o.Write(new byte[] { 0xFF, marker, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2) });
                o.Write(body);
            }
            o.Write(new byte[] { 0xFF, 0xD8 });
            Segment(0xDB, Enumerable.Range(0, 65).Select(i => (byte)(i == 0 ? 0 : 1)).ToArray()); // every divisor 1
            Segment(0xC0, new byte[] { 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0 });
            var dc = new byte[29];
            dc[4] = 12; // DC sizes 0-11, all 4-bit codes
            for (var i = 0; i < 12; i++)
                dc[17 + i] = (byte)i;
            Segment(0xC4, dc);
            var ac = new byte[18];
            ac[0] = 0x10;
            ac[1] = 1; // AC: end-of-block only, code "0"
            Segment(0xC4, ac);
            Segment(0xDA, new byte[] { 1, 1, 0, 0, 63, 0 });
            int acc = 0, n = 0, previous = 0;
            void Bits(int value, int count)
            {
                for (var i = count - 1; i >= 0; i--)
                {
                    acc = (acc << 1) | ((value >> i) & 1);
                    if (++n == 8)
                    {
                        o.WriteByte((byte)acc);
                        if (acc == 0xFF)
                            o.WriteByte(0);
                        acc = n = 0;
                    }
                }
            }
            for (var by = 0; by < (height + 7) / 8; by++)
            {
                for (var bx = 0; bx < (width + 7) / 8; bx++)
                {
                    var value = 8 * (Math.Clamp(tone(bx, by), 0, 255) - 128);
                    var diff = value - previous;
                    previous = value;
                    var size = 32 - BitOperations.LeadingZeroCount((uint)Math.Abs(diff));
                    Bits(size, 4);
                    Bits(diff >= 0 ? diff : diff + (1 << size) - 1, size);
                    Bits(0, 1);
                }
            }
            if (n > 0)
                Bits(0xFF, 8 - n);
            o.Write(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }

        // A picture that differs by name: soft diagonal waves.
        public static byte[] Picture(int width, int height, string name)
        {
            var h = Store.ToGuid(name).ToByteArray();
            return Jpeg(width, height, (x, y) => 128 + (int)(70 * Math.Sin((x * (h[0] % 5 + 1) + y * (h[1] % 5 + 1)) / 9.0 + h[2]) + 40 * Math.Cos(y / 6.0 + h[3])));
        }

        // Width and height from a PNG's IHDR or a JPEG's SOF0-SOF2 header; null for anything else.
        public static (int Width, int Height)? Size(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && b[12] == 'I' && b[13] == 'H')
                return ((b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            for (var i = 2; b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8 && i + 8 < b.Length && b[i] == 0xFF; i += 2 + ((b[i + 2] << 8) | b[i + 3]))
            {
                if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC2)
                    return ((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
            }
            return null;
        }

        // Heatmap of an uploaded image: a centre-weighted map of how busy each slice of its data is (240x136, 8-pixel cells).
        public static (byte[] Heatmap, double Score) Heatmap(byte[] image)
        {
            const int cols = 30, rows = 17;
            var slice = Math.Max(1, image.Length / (cols * rows));
            var tones = new int[cols * rows];
            for (var i = 0; i < tones.Length; i++)
            {
                var part = image.Skip(i * slice % image.Length).Take(slice).ToArray();
                var busy = part.Length < 2 ? 0 : part.Zip(part.Skip(1), (a, b) => Math.Abs(a - b)).Average() / 128.0;
                double dx = (i % cols - cols / 2.0) / cols, dy = (i / cols - rows / 2.0) / rows;
                tones[i] = (int)(255 * Math.Min(1, busy) * Math.Exp(-3 * (dx * dx + dy * dy)));
            }
            return (Jpeg(cols * 8, rows * 8, (x, y) => tones[y * cols + x]), Math.Round(100.0 * tones.Average() / 255, 1));
        }
    }
}
