using System;
using System.Runtime.InteropServices;
using System.Security;

namespace LorbeRel.Core.Extensions;

/// <summary>
/// Conversions between plain text and SecureString for the values handed to the VPN service.
/// </summary>
public static class SecureStringConversionExtensions
{
    /// <summary>
    /// The plain text of the secure string; null stays null.
    /// </summary>
    public static string ToUnsecureString(this SecureString value)
    {
        if (value == null)
        {
            return null;
        }

        IntPtr pointer = IntPtr.Zero;
        try
        {
            pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            return Marshal.PtrToStringUni(pointer) ?? string.Empty;
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(pointer);
        }
    }

    /// <summary>
    /// A read-only secure copy of the text; null gives an empty secure string.
    /// </summary>
    public static SecureString ToSecureString(this string value)
    {
        var secureString = new SecureString();
        foreach (char character in value ?? string.Empty)
        {
            secureString.AppendChar(character);
        }

        secureString.MakeReadOnly();
        return secureString;
    }
}
