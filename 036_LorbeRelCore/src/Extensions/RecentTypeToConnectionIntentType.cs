/*
 * Extension method that turns a recent-connection type into a connection intent type with a single
 * switch expression.
 */
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Extensions;


public static class RecentTypeToConnectionIntentType
{
    public static ConnectionIntentType ToConnectionIntentType(this RecentType group)
    {
        // Server and CategoryCity both map to GroupCity. Any other value, including an undefined
        // integer cast to RecentType, falls to Specific, so the method never throws.
        return group switch
        {
            RecentType.Category => ConnectionIntentType.Group,
            RecentType.Country => ConnectionIntentType.Country,
            RecentType.City => ConnectionIntentType.City,
            RecentType.Server or RecentType.CategoryCity => ConnectionIntentType.GroupCity,
            RecentType.QuickConnect => ConnectionIntentType.QuickConnect,
            _ => ConnectionIntentType.Specific,
        };
    }
}
