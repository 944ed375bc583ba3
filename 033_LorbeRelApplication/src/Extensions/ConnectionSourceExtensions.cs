/*
 * Maps a connection source to the label sent with analytics events. Any source without a case,
 * including enum members added later, throws NotImplementedException, so each new member needs a
 * case here.
 */
using System;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.Extensions;

public static class ConnectionSourceExtensions
{
    public static string ToAnalyticsString(this ConnectionSource source)
    {
        return source switch
        {
            ConnectionSource.Application => "dashboard_screen",
            ConnectionSource.Cli => "command_line",
            ConnectionSource.Flyout => "jump_list",
            ConnectionSource.FastConnect => "sidepanel",
            ConnectionSource.RecommendedServersMap => "map",
            _ => throw new NotImplementedException($"ConnectionSource {source} can't be converted to analytics string. ")
        };
    }
}
