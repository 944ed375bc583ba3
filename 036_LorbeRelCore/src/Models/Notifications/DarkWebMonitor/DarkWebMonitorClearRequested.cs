namespace LorbeRel.Core.Models.Notifications.DarkWebMonitor;

using MediatR;
using BrareVan.Communication.InProcess;

/// <summary>
/// Event triggered when the Data Breach Alert data is cleared.
/// </summary>
public sealed class DarkWebMonitorClearRequested : IBaseEvent, INotification
{
    /// <summary>
    /// Gets the source ID of the alert that is cleared.
    /// </summary>
    public int SourceId { get; }

    /// <summary>
    /// Gets the subscription ID.
    /// </summary>
    public int SubscriptionId { get; }

    /// <summary>
    /// Identifies which alert source to clear, and under which subscription.
    /// </summary>
    public DarkWebMonitorClearRequested(
        int sourceId,
        int subscriptionId)
    {
        SourceId = sourceId;
        SubscriptionId = subscriptionId;
    }
}
