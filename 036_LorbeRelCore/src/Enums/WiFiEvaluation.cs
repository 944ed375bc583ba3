using System;

namespace LorbeRel.Core.Enums;

/// <summary>
/// Flags can combine, e.g. CipherWeak | AuthorizationWeak = 6. Test Secure by equality, since
/// HasFlag(Secure) is true for every value.
/// </summary>
[Flags]
public enum WiFiEvaluation
{
    Secure = 0,
    NotSecure = 1 << 0,
    CipherWeak = 1 << 1,
    AuthorizationWeak = 1 << 2,
    UnknownSecurity = 1 << 3
}
