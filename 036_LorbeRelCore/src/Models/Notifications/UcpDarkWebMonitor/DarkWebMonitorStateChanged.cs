namespace LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

using MediatR;
using BrareVan.Communication.InProcess;

/// <summary>
/// Event triggered when the Dark Web Monitor state is changed.
/// </summary>
public sealed class DarkWebMonitorStateChanged : IBaseEvent, INotification
{
    /// <summary>
    /// This flag is settable, so a handler can change it after the event is published.
    /// </summary>
    public bool IsEnabled { get; set; }

    public DarkWebMonitorStateChanged(bool isEnabled)
    {
        IsEnabled = isEnabled;
    }
}
