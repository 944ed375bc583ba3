/*
 * Converts bytes to and from URL-safe Base64, swapping '+' and '/' for '-' and '_' and dropping
 * '=' padding.
 */
using System;

namespace Melranex.Communication.Ipc.Core.Utils
{
    public static class Base64Url
    {
        public static string Encode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes)
                .TrimEnd('=')
                .Replace('+', '-')
                .Replace('/', '_');
        }

        public static byte[] Decode(string base64String)
        {
            var s = base64String.Replace('_', '/').Replace('-', '+');

            // Padding is rebuilt from the length: 6 characters (remainder 2) get "==", 7 get "=",
            // and remainder 0 needs none.
            switch (base64String.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }

            return Convert.FromBase64String(s);
        }
    }
}
