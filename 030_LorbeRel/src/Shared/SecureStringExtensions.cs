/*
 * True for a null SecureString or for one that holds zero characters.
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
