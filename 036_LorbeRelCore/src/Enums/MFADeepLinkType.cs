namespace LorbeRel.Core.Enums;

/// <summary>
/// Argument to IMfaUrlProvider.GetMfaUrl; MFAFinished is the only member.
/// </summary>
public enum MFADeepLinkType
{
    MFAFinished
}
