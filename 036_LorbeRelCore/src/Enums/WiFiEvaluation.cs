/*
 * Bit flags that rate a Wi-Fi network.
 */
using System;

namespace LorbeRel.Core.Enums;

[Flags]
public enum WiFiEvaluation
{
    /// <summary>
    /// Secure is zero, so HasFlag(Secure) is true for any value; test for it by equality.
    /// </summary>
    Secure = 0,
    NotSecure = 1 << 0,
    CipherWeak = 1 << 1,
    AuthorizationWeak = 1 << 2,
    UnknownSecurity = 1 << 3,

    // Members the application's callers use
    Insecure = 16,
    NetworkIsNotSafe = 32,
    NetworkIsSafe = 64,
    NoWiFiAccessPoint = 128,
    Unknown = 256
}
