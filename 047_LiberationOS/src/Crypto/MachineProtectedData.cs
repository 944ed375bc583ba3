using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Liberation.OS.Crypto
{
    /// <summary>
    /// Data protection bound to this machine (not to one user), so the service and the app can
    /// both read what either wrote. Text goes in as UTF-8 and comes out as Base64.
    /// Where Windows' DPAPI is not there, AES-GCM with a key taken from the machine's id does the
    /// same job: what another machine wrote fails to decrypt with a CryptographicException.
    /// </summary>
    public static class MachineProtectedData
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        public static byte[] Encrypt(byte[] data)
        {
            if (OperatingSystem.IsWindows())
            {
                return ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine);
            }

            var result = new byte[NonceSize + TagSize + data.Length];
            var nonce = result.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using var aes = new AesGcm(MachineKey(), TagSize);
            aes.Encrypt(nonce, data, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
            return result;
        }

        public static byte[] Decrypt(byte[] encryptedData)
        {
            if (OperatingSystem.IsWindows())
            {
                return ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.LocalMachine);
            }

            if (encryptedData.Length < NonceSize + TagSize)
            {
                throw new CryptographicException("The data is not protected data.");
            }

            var plain = new byte[encryptedData.Length - NonceSize - TagSize];
            using var aes = new AesGcm(MachineKey(), TagSize);
            aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize),
                encryptedData.AsSpan(NonceSize, TagSize), plain);
            return plain;
        }

        public static string Encrypt(string value) =>
            Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(value)));

        public static string Decrypt(string encryptedValue) =>
            Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedValue)));

        private static byte[] MachineKey()
        {
            const string machineIdPath = "/etc/machine-id";
            var machineId = File.Exists(machineIdPath) ? File.ReadAllText(machineIdPath).Trim() : Environment.MachineName;
            return SHA256.HashData(Encoding.UTF8.GetBytes("Liberation.OS.MachineProtectedData:" + machineId));
        }
    }
}
