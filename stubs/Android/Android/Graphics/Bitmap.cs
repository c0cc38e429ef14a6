// Stands in for Android's Bitmap: RGBA pixels (blank when made) that compress to a real PNG.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        readonly int width;
        readonly int height;
        byte[] pixels;

        public Bitmap(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Writes the pixels as PNG, the only format the app asks for; quality does not apply to PNG.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * width * 4, width * 4);
                }
            }
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IDAT", data.ToArray());
            WriteChunk(stream, "IEND", Array.Empty<byte>());
            return true;
        }

        /// <summary>
        /// After Recycle, Compress and Copy fail on the null pixel array instead of throwing
        /// Android's IllegalStateException.
        /// </summary>
        public void Recycle() => pixels = null;

        /// <summary>
        /// Config and isMutable are ignored: the copy always holds this bitmap's RGBA pixels, where
        /// Android converts to the config asked for.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = new Bitmap(width, height);
            pixels.CopyTo(copy.pixels, 0);
            return copy;
        }

        public void Dispose() => Recycle();

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type).CopyTo(chunk, 0);
            data.CopyTo(chunk, 4);
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            stream.Write(number);
            stream.Write(chunk);
            uint crc = 0xFFFFFFFF;
            foreach (var b in chunk)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            stream.Write(number);
        }

        public class CompressFormat
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }

        public class Config
        {
            public static Config Argb8888 { get; } = new Config();
        }
    }
}
