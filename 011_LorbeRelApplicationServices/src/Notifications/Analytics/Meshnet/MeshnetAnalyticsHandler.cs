using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Interfaces.Analytics;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.Services.Notifications.Analytics.Meshnet;

/// <summary>
/// Analytics for meshnet related events.
/// </summary>
public class MeshnetAnalyticsHandler :
    IEventHandler<MagicDnsFailed>,
    IEventHandler<MeshnetStateEvent>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IDeveloperAnalytics _developerAnalytics;

    public MeshnetAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IDeveloperAnalytics developerAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _developerAnalytics = developerAnalytics;
    }

    /// <summary>
    /// Called when MagicDNS was not successfully enabled.
    /// </summary>
    /// <param name="notification">The magic dns failed notification with details of the failure.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task Handle(MagicDnsFailed notification, CancellationToken cancellationToken)
    {
        // Only the error text from the notification is reported; the cancellation token is not
        // used.
        _developerAnalytics.SendDeveloperAnalyticsEvent($"Magic dns failed with: {notification.ResultError}", LogLevel.Error);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Called when Meshnet state changes.
    /// </summary>
    /// <param name="notification">The meshnet state event with the current meshnet state details.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // Only Connected and Disconnected update the analytics flag. Every other state leaves the
        // last recorded value as it is.
        if (notification.State == MeshnetState.Connected)
        {
            await SetMeshnetState(true);
        }
        else if (notification.State == MeshnetState.Disconnected)
        {
            await SetMeshnetState(false);
        }
    }

    /// <summary>
    /// Synchronous call wrapped in a completed Task so the handler can await it.
    /// </summary>
    private Task SetMeshnetState(bool state)
    {
        _bridaLiaAnalytics.SetMeshnetCurrentState(state);

        return Task.CompletedTask;
    }
}
