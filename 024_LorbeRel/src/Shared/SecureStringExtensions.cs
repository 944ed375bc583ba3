/*
 * Treats a null SecureString and one with zero characters alike as empty.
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
