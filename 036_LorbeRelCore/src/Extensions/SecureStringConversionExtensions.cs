using System;
using System.Runtime.InteropServices;
using System.Security;

namespace LorbeRel.Core.Extensions
{
    public static class SecureStringConversionExtensions
    {
        /// <summary>
        /// A read-only SecureString holding the text; null gives an empty one.
        /// </summary>
        public static SecureString ToSecureString(this string value)
        {
            var secure = new SecureString();
            foreach (var character in value ?? string.Empty)
            {
                secure.AppendChar(character);
            }

            secure.MakeReadOnly();
            return secure;
        }

        /// <summary>
        /// The plain text of the SecureString; null gives an empty string. The unmanaged copy is
        /// zeroed before it is freed.
        /// </summary>
        public static string ToUnsecureString(this SecureString value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }

            var pointer = IntPtr.Zero;
            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(pointer) ?? string.Empty;
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }
    }
}
