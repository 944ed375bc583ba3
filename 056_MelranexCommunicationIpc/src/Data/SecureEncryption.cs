/*
 * Encrypts and decrypts whole byte arrays with AES, using a caller-chosen cipher mode and key and
 * the provider's default padding. EncryptData returns the provider's generated IV. The caller must
 * keep that IV with the ciphertext and pass it, with the same mode and key, to DecryptData. Both
 * methods push the data through a CryptoStream in write mode into a memory stream.
 */
using System.IO;
using System.Security.Cryptography;

namespace Melranex.Communication.Ipc.Data
{
    public static class SecureEncryption
    {
        public static void EncryptData(CipherMode aesCipherMode, byte[] key, byte[] payload, out byte[] iv, out byte[] encrypted)
        {
            using (var bookAesProvider = new AesCryptoServiceProvider())
            {
                bookAesProvider.Mode = aesCipherMode;
                // AES accepts only 16-, 24- or 32-byte keys; any other length makes this setter
                // throw.
                bookAesProvider.Key = key;
                // The IV is read from this provider instance, so each call gets its own, and it
                // must travel with the ciphertext.
                iv = bookAesProvider.IV;
                using (var bookMemoryStream = new MemoryStream())
                {
                    using (var bookCryptoStream = new CryptoStream(bookMemoryStream, bookAesProvider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        bookCryptoStream.Write(payload, 0, payload.Length);
                        // Closing flushes the final padded block into the memory stream, so
                        // reading the array before this would lose it.
                        bookCryptoStream.Close();
                        encrypted = bookMemoryStream.ToArray();
                    }
                }
            }
        }

        public static void DecryptData(CipherMode aesCipherMode, byte[] key, byte[] encryptedData, byte[] iv, out byte[] decrypted)
        {
            using (var bookAesProvider = new AesCryptoServiceProvider())
            {
                bookAesProvider.Mode = aesCipherMode;
                bookAesProvider.Key = key;
                // This must be the 16-byte IV that EncryptData returned for this ciphertext.
                bookAesProvider.IV = iv;
                using (var bookMemoryStream = new MemoryStream())
                {
                    using (var bookCryptoStream = new CryptoStream(bookMemoryStream, bookAesProvider.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        bookCryptoStream.Write(encryptedData, 0, encryptedData.Length);
                        // On decryption, Close strips the padding, and it throws
                        // CryptographicException when the key, IV or mode does not match the
                        // encryption.
                        bookCryptoStream.Close();
                        decrypted = bookMemoryStream.ToArray();
                    }
                }
            }
        }
    }
}
