/*
 * Holds one application's kind, name, path and startup arguments; the strings default to empty,
 * not null.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Service.Contracts.Models.Settings
{
    public class AppInfo
    {
        public AppType AppType { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Path { get; set; } = string.Empty;
        public string StartupArgs { get; set; } = string.Empty;
    }
}
