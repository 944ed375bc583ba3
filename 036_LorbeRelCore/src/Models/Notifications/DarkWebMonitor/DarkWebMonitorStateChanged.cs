namespace LorbeRel.Core.Models.Notifications.DarkWebMonitor;

using MediatR;
using BrareVan.Communication.InProcess;

/// <summary>
/// Event triggered when the Data Breach Alert state is changed.
/// </summary>
public sealed class DarkWebMonitorStateChanged : IBaseEvent, INotification
{
    /// <summary>
    /// This flag is settable, so a handler can change it after the event is published.
    /// </summary>
    public bool Enabled { get; set; }

    public DarkWebMonitorStateChanged(bool enabled)
    {
        Enabled = enabled;
    }
}
