/*
 * Null-or-empty test for a SecureString that reads only its Length, never its protected contents.
 */
using System.Security;

namespace LorbeRel.Shared
{
    internal static class SecureStringExtensions
    {
        public static bool IsNullOrEmpty(this SecureString value)
        {
            return value == null || value.Length == 0;
        }
    }
}
