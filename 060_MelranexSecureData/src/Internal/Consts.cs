/*
 * Holds the default DPAPI scope used by SecureValue's factory methods.
 */
using System.Security.Cryptography;

namespace Melranex.SecureData.Internal
{
    internal static class Consts
    {
        public const DataProtectionScope DefaultDataProtectionScope = DataProtectionScope.CurrentUser;
    }
}
