/*
 * AES helpers that encrypt or decrypt a whole byte array in one call, with a cipher mode and key
 * chosen by the caller. EncryptData lets the provider generate a new IV and returns it beside the
 * ciphertext. DecryptData needs that same IV, key and mode to reverse the step. Both methods write
 * through a CryptoStream into a MemoryStream and read the buffer only after the stream is closed.
 */
using System.IO;
using System.Security.Cryptography;

namespace Melranex.Communication.Ipc.Core.Internal
{
    internal static class SecureEncryption
    {
        /// <summary>
        /// Encrypts the given payload with default AES-CBC encryption. Used for sensitive data from
        /// RPC calls and such.
        /// </summary>
        public static void EncryptData(CipherMode aesCipherMode, byte[] key, byte[] payload, out byte[] iv, out byte[] encrypted)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Mode = aesCipherMode;
                aes.Key = key;
                // The provider's generated IV is captured here and used by CreateEncryptor below,
                // so it must travel with the ciphertext for DecryptData.
                iv = aes.IV;
                using (var ms = new MemoryStream())
                {
                    using (var encryptor = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        encryptor.Write(payload, 0, payload.Length);
                        // Closing writes the final padded block, so reading the buffer before this
                        // point would leave that block out.
                        encryptor.Close();
                        encrypted = ms.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Decrypts the given data with the default AES encryption methods.
        /// </summary>
        public static void DecryptData(CipherMode aesCipherMode, byte[] key, byte[] encryptedData, byte[] iv, out byte[] decrypted)
        {
            using (var aes = new AesCryptoServiceProvider())
            {
                aes.Mode = aesCipherMode;
                aes.Key = key;
                // The IV must be the one EncryptData returned for this ciphertext; a different IV
                // changes the output.
                aes.IV = iv;
                using (var ms = new MemoryStream())
                {
                    using (var decryptor = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        decryptor.Write(encryptedData, 0, encryptedData.Length);
                        // Close processes the last block and removes the padding; a wrong key or
                        // IV can make this throw.
                        decryptor.Close();
                        decrypted = ms.ToArray();
                    }
                }
            }
        }
    }
}
