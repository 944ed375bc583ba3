/*
 * Section models stored by the settings store under their SectionName constants; each starts
 * disabled with an empty app array.
 */
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Service.Contracts.Models;

public sealed class KillSwitchSettings
{
    /// <summary>
    /// The store uses this constant as its read and write key, so changing it changes where the
    /// section is stored.
    /// </summary>
    public const string SectionName = "KillSwitch";
    public bool IsEnabled { get; set; }
    public AppInfo[] Apps { get; set; } = [];
}

public sealed class InternetKillSwitchSettings
{
    public const string SectionName = "InternetKillSwitch";
    public WhitelistedApp[] WhitelistedApps { get; set; } = [];
    public bool IsEnabled { get; set; }
}

public class SplitTunnelingSettings
{
    public const string SectionName = "SplitTunneling";

    public bool IsEnabled { get; set; }
    public ServiceSplitTunnelingMode Mode { get; set; }
    public AppInfo[] Apps { get; set; } = [];
}
