using System;
using System.Security.Cryptography;
using System.Text;

namespace FeatureConfig.Helpers
{
    internal static class HashHelper
    {
        /// <summary>
        /// Lowercase hex SHA-1 of the UTF-8 text, the form the published .sha1 files hold.
        /// </summary>
        public static string GetSha1(string text)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }
    }
}
