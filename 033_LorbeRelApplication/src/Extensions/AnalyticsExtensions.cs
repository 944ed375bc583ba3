using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.Extensions;

public static class AnalyticsExtensions
{
    // This string will be sent to analytics and apps, so the words must not be translated
    public static string ConnectionSourceToString(this ConnectionSource? source) =>
        source switch
        {
            ConnectionSource.Dashboard => "dashboard_screen",
            ConnectionSource.Cli => "command_line",
            ConnectionSource.JumpList => "jump_list",
            ConnectionSource.SidePanel => "sidepanel",
            ConnectionSource.Map => "map",
            _ => string.Empty
        };

    // This string will be sent to analytics and apps, so the words must not be translated
    public static string ConnectionSourceToString(this ConnectionSource source) => ((ConnectionSource?)source).ConnectionSourceToString();
}
