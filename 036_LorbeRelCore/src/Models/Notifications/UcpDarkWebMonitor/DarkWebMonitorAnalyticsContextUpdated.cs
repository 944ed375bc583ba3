namespace LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

/// <summary>
/// Event triggered when the Dark Web Monitor analytics context is updated.
/// </summary>
public sealed class DarkWebMonitorAnalyticsContextUpdated : IBaseEvent, INotification
{
    /// <summary>
    /// Gets a value indicating whether the Dark Web Monitor is enabled.
    /// </summary>
    public bool Enabled { get; }

    /// <summary>
    /// Extra state published together with the Enabled flag.
    /// </summary>
    public DarkWebMonitorEnabledMetaState DarkWebMonitorEnabledMeta { get; }

    /// <summary>
    /// Both values are fixed at construction and cannot change afterwards.
    /// </summary>
    public DarkWebMonitorAnalyticsContextUpdated(
        bool enabled,
        DarkWebMonitorEnabledMetaState darkWebMonitorEnabledMeta)
    {
        Enabled = enabled;
        DarkWebMonitorEnabledMeta = darkWebMonitorEnabledMeta;
    }
}
