/*
 * KillSwitch section settings: an enable flag and an app list, empty by default.
 */
namespace LorbeRel.Service.Contracts.Models.Settings
{
    public sealed class KillSwitchSettings
    {
        public const string SectionName = "KillSwitch";
        public bool IsEnabled { get; set; }
        public AppInfo[] Apps { get; set; } = [];
    }
}
