/*
 * Provides symmetric string encryption and a reversible character shuffle seeded by a key. Encrypt
 * and Decrypt derive the same 256-bit key from the password and salt fields and use the same IV,
 * so only Decrypt, with those fields unchanged, can read what Encrypt produces. Shuffle and
 * DeShuffle both replay the swap list from GetShuffleExchanges, Shuffle applying it forwards and
 * DeShuffle backwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ElroTra.Mobile.Data.Helpers
{
    public static class EncryptionHelper
    {
        private static readonly string StringHash = "PASSWORD_PLACEHOLDER";

        private static readonly string SaltKey = "SALT_PLACEHOLDER";

        private static readonly string VIKey = "IV_PLACEHOLDER16";

        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrWhiteSpace(plainText))
            {
                // Null, empty or whitespace-only input is returned unchanged rather than
                // encrypted, and Decrypt passes such values through the same way.
                return plainText;
            }

            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // PBKDF2 runs over the password and the ASCII salt. Asking for 32 bytes gives the
            // 256-bit key, and the same inputs always give the same key.
            var key = new Rfc2898DeriveBytes(StringHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);

            // Zero padding fills the last 16-byte block with zero bytes, which is why Decrypt uses
            // no padding and trims trailing NUL characters.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };

            var encryptor = symmetricKey.CreateEncryptor(key, Encoding.ASCII.GetBytes(VIKey));

            byte[] cipherTextBytes;

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    cryptoStream.FlushFinalBlock();
                    // Read only after FlushFinalBlock, so the padded final block is already in the
                    // stream.
                    cipherTextBytes = memoryStream.ToArray();
                    cryptoStream.Close();
                }

                memoryStream.Close();
            }

            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string encryptedText)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(encryptedText))
                {
                    return encryptedText;
                }

                var cipherTextBytes = Convert.FromBase64String(encryptedText);

                var key = new Rfc2898DeriveBytes(StringHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);

                // No padding is removed here, so the zero bytes added by Encrypt survive
                // decryption and are trimmed below.
                var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.None };

                var decryptor = symmetricKey.CreateDecryptor(key, Encoding.ASCII.GetBytes(VIKey));

                var memoryStream = new MemoryStream(cipherTextBytes);

                var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

                var plainTextBytes = new byte[cipherTextBytes.Length];

                var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                memoryStream.Close();

                cryptoStream.Close();

                // Trailing '\0' characters are stripped, so a plaintext that itself ended in NUL
                // characters loses them as well.
                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
            }
            catch
            {
                // Any failure, such as text that is not Base64 or not a whole number of blocks,
                // yields null instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// Precomputes a Fisher–Yates swap list in which entry k is a random index from 0 to
        /// size-1-k. For size 4 the array holds Next(4), Next(3), Next(2); sizes 0 and 1 give an
        /// empty array.
        /// </summary>
        public static int[] GetShuffleExchanges(int size, int key)
        {
            var exchanges = new int[Math.Max(size - 1, 0)];

            // Seeding Random with key makes the same key and size reproduce the same swaps, and
            // DeShuffle relies on this.
            var random = new Random(key);

            for (var i = size - 1; i > 0; i--)
            {
                var n = random.Next(i + 1);
                exchanges[size - 1 - i] = n;
            }

            return exchanges;
        }

        public static string Shuffle(this string toShuffle, int key)
        {
            var size = toShuffle.Length;

            var chars = toShuffle.ToArray();

            var exchanges = GetShuffleExchanges(size, key);

            // Swaps position i with exchanges[size-1-i], working from the last position down to 1.
            for (var i = size - 1; i > 0; i--)
            {
                var n = exchanges[size - 1 - i];

                var tmp = chars[i];

                chars[i] = chars[n];

                chars[n] = tmp;
            }

            return new string(chars);
        }

        public static string DeShuffle(this string shuffled, int key)
        {
            var size = shuffled.Length;

            var chars = shuffled.ToArray();

            var exchanges = GetShuffleExchanges(size, key);

            // Replays the same swaps in reverse order, and since each swap undoes itself this
            // restores the string given to Shuffle. For example, with "abc" step i=1 uses
            // exchanges[1], then step i=2 uses exchanges[0].
            for (var i = 1; i < size; i++)
            {
                var n = exchanges[size - i - 1];

                var tmp = chars[i];

                chars[i] = chars[n];

                chars[n] = tmp;
            }

            return new string(chars);
        }
    }
}
