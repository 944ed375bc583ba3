namespace LorbeRel.Core.Enums;

/// <summary>
/// Argument to IMfaUrlProvider.GetMfaUrl; MFAFinished is the only member.
/// </summary>
public enum MFADeepLinkType
{
    MFAFinished,

    // Members the application's callers use
    Entries,
    GetMfaStatus,
    MFA,
    SelectMFATypePageType,
    Settings,
    Wizard
}
