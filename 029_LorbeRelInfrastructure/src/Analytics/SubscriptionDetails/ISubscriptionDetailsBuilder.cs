using FendaTo.Core.Models;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Analytics.SubscriptionDetails;

/// <summary>
/// The subscription history and current subscription of a user, as the analytics user context
/// takes them.
/// </summary>
public sealed record UserSubscriptionDetails(string History, SubscriptionInfo Info);

/// <summary>
/// Builds the analytics subscription details of a user.
/// </summary>
public interface ISubscriptionDetailsBuilder
{
    UserSubscriptionDetails Build(User user);
}
