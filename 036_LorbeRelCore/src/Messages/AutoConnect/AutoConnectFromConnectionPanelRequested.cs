namespace LorbeRel.Core.Messages.AutoConnect;

using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;

/// <summary>
/// Reason stays null until assigned; both properties can be changed later.
/// </summary>
public sealed class AutoConnectFromConnectionPanelRequested : BrareVan.Communication.InProcess.IBaseEvent
{
    public AutoConnectFromConnectionPanelRequested()
    {
    }

    /// <summary>
    /// The form 033's connection panel publishes: the reason is the source's analytics description.
    /// </summary>
    public AutoConnectFromConnectionPanelRequested(ConnectionSource source, VpnServerQuery query)
    {
        Reason = source.GetAnalyticsDescription();
        Query = query;
    }

    public string Reason { get; set; }

    public VpnServerQuery Query { get; set; }
}
