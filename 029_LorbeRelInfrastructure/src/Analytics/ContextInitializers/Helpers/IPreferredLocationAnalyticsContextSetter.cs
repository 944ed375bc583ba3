/*
 * Contract for recording a preferred server choice, either automatic or a group, country and city,
 * any of which may be null.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

public interface IPreferredLocationAnalyticsContextSetter
{   
    void SetAnalyticsContext(bool isAutomaticServer, ServerGroup? serverGroup, string? countryCode, string? cityName);
}
