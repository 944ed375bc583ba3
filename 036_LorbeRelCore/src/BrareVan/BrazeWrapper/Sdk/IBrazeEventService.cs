using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Reports campaign push interactions to Braze.
/// </summary>
public interface IBrazeEventService
{
    /// <summary>
    /// The user clicked the body of the campaign's push notification.
    /// </summary>
    Task SendPushClickEvent(string campaignId, CancellationToken ct);

    /// <summary>
    /// The user clicked the button with the given action id on the campaign's push notification.
    /// </summary>
    Task SendPushClickActionEvent(string campaignId, string actionId, CancellationToken ct);
}
