using System;
using System.Runtime.InteropServices;
using System.Security;

namespace LorbeRel.Infrastructure.Settings;

public class Strings
{
    /// <summary>
    /// Decrypts a string defined as a <see cref="SecureString"/> instance,
    /// providing the result to the caller with the <paramref name="action"/> Func delegate.
    /// </summary>
    /// <param name="secureString">A <see cref="SecureString"/> instance to decrypt.</param>
    /// <param name="action">Function delegate, to manipulate the decrypted string.</param>
    public static unsafe T DecryptSecureString<T>(
        SecureString secureString,
        Func<string, T> action)
    {
        IntPtr ptr = IntPtr.Zero;
        string s = string.Empty;
        GCHandle gcHandle = GCHandle.Alloc(s, GCHandleType.Pinned);

        try
        {
            ptr = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            s = Marshal.PtrToStringUni(ptr);

            return action.Invoke(s);
        }
        finally
        {
            // Overwrites the decrypted characters in place after the action returns or throws. The
            // action must not keep or return the string itself, because its contents become zeros.
            fixed (char* ptr1 = s)
            {
                if (s != null)
                {
                    for (int index = 0; index < s.Length; ++index)
                        ptr1[index] = '\0';
                }
            }

            s = null;

            gcHandle.Free();
            // Zeroes and frees the unmanaged copy made by SecureStringToGlobalAllocUnicode.
            Marshal.ZeroFreeGlobalAllocUnicode(ptr);
        }
    }

    /// <summary>
    /// Decrypts a string defined as a <see cref="SecureString"/> instance,
    /// providing the result to the caller with the <paramref name="action"/> delegate.
    /// </summary>
    /// <param name="secureString">A <see cref="SecureString"/> instance to decrypt.</param>
    /// <param name="action">Delegate, to manipulate the decrypted string.</param>
    public static void DecryptSecureString(
        SecureString secureString,
        Action<string> action)
    {
        // Wraps the action in a Func so both overloads share one wipe path. The returned 0 is
        // discarded.
        DecryptSecureString<int>(
            secureString,
            s =>
            {
                action.Invoke(s);

                return 0;
            });
    }
}
