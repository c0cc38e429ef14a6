/*
 * Generates short random codes with a cryptographic random generator, and packs a string into an
 * in-memory zip archive with one text entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace ElroTra.Mobile.Data.Helpers
{
    public static class Utilities
    {
        /// <summary>
        /// The alphabet has 35 characters, and the code picks each one by taking the random value
        /// modulo this length.
        /// </summary>
        private static string _idForUserCharacters = "0123456789ABCDEFGHIJKLMNPQRSTUVWXYZ";

        public static string Generate5CharacterId()
        {
            int codeLength = 5;

            var chars = new StringBuilder();
            using (RNGCryptoServiceProvider crypto = new RNGCryptoServiceProvider())
            {
                var data = new byte[4];
                while (codeLength-- > 0)
                {
                    crypto.GetBytes(data);
                    var randomValue = BitConverter.ToUInt32(data, 0);
                    // Each character comes from a random 32-bit value reduced modulo the alphabet
                    // length; for example, 100 % 35 = 30 picks 'V'.
                    chars.Append(_idForUserCharacters[(int)(randomValue % _idForUserCharacters.Length)]);
                }
            }

            return chars.ToString();
        }

        public static byte[] ZipString(string input)
        {
            //Encoding
            var dataName = "data_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".txt";
            byte[] data = Encoding.UTF8.GetBytes(input);

            using (var ms = new MemoryStream())
            {
                // leaveOpen is true so the MemoryStream survives the disposal of the archive,
                // which is when the archive finishes writing its directory.
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                using (var zipStream = zip.CreateEntry(dataName, CompressionLevel.Optimal).Open())
                using (var dataStream = new MemoryStream(data))
                {
                    dataStream.CopyTo(zipStream);
                }

                // This runs after the inner usings have disposed the archive, so the bytes form a
                // complete zip.
                return ms.ToArray();
            }
        }
    }
}
