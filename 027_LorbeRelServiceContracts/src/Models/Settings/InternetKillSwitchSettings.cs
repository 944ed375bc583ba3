/*
 * Settings bound from the InternetKillSwitch section: an enable flag, a full-mode flag and apps
 * whitelisted by path.
 */
namespace LorbeRel.Service.Contracts.Models.Settings;

public sealed class InternetKillSwitchSettings
{
    public const string SectionName = "InternetKillSwitch";

    public bool IsEnabled { get; set; }
    public bool FullMode { get; set; }
    public WhitelistedApp[] WhitelistedApps { get; set; } = [];
}

public sealed record class WhitelistedApp(string Path);
