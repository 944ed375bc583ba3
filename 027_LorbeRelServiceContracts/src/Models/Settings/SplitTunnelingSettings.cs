/*
 * SplitTunneling section settings: an enable flag, a mode and the affected apps, which default to
 * an empty array.
 */
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Service.Contracts.Models.Settings
{
    public class SplitTunnelingSettings
    {
        public const string SectionName = "SplitTunneling";
        public bool IsEnabled { get; set; }
        public ServiceSplitTunnelingMode Mode { get; set; }
        public AppInfo[] Apps { get; set; } = [];
    }
}
