using System;
using System.Security.Cryptography;
using System.Text;

namespace Liberation.OS.Crypto
{
    /// <summary>
    /// Data protection bound to this machine (not to one user), so the service and the app can
    /// both read what either wrote. Text goes in as UTF-8 and comes out as Base64.
    /// </summary>
    public static class MachineProtectedData
    {
        public static byte[] Encrypt(byte[] data) =>
            ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine);

        public static byte[] Decrypt(byte[] encryptedData) =>
            ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.LocalMachine);

        public static string Encrypt(string value) =>
            Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(value)));

        public static string Decrypt(string encryptedValue) =>
            Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedValue)));
    }
}
