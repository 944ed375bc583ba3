using System;
using System.Text;

namespace Liberation.OS.Crypto
{
    /// <summary>
    /// Light obfuscation of text passed between the app and the service: the UTF-8 bytes are XORed
    /// with the UTF-8 bytes of a shared key, repeated. Text that travels as a string is Base64.
    /// </summary>
    public static class StringXorEncryptor
    {
        public static byte[] Encrypt(string text, string key)
        {
            return Xor(Encoding.UTF8.GetBytes(text), key);
        }

        /// <summary>
        /// Takes the Base64 form of the XORed bytes.
        /// </summary>
        public static string Decrypt(string encryptedBase64, string key)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(encryptedBase64), key));
        }

        private static byte[] Xor(byte[] data, string key)
        {
            var keyBytes = Encoding.UTF8.GetBytes(key);
            if (keyBytes.Length == 0)
            {
                throw new ArgumentException("The key is empty.", nameof(key));
            }

            var result = new byte[data.Length];
            for (var i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
            }

            return result;
        }
    }
}
