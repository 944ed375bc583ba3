/*
 * Treats the quick-connect-on-startup setting as one weighted item in the security score. State is
 * read from the startup manager and changed through it. After every change a FeatureScoreChanged
 * event is published, so the score calculator re-reads every registered feature. When an
 * AutoConnectStateChanged notification arrives, the score recalculation is awaited before the UI
 * message is posted.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class AutoConnectSecurityFeature : IAutoConnectSecurityFeature, IEventHandler<AutoConnectStateChanged>
{
    private readonly IAutoConnectOnStartupManager _autoConnectOnStartupManager;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly IEventFacade _eventFacade;

    public AutoConnectSecurityFeature(
        IAutoConnectOnStartupManager autoConnectOnStartupManager,
        IAutoConnectPersistedSettings autoConnectSettings,
        IEventFacade eventFacade)
    {
        _autoConnectOnStartupManager = autoConnectOnStartupManager;
        _autoConnectSettings = autoConnectSettings;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// A weight of 1 adds one point to the score's denominator whenever this feature is available.
    /// It also adds one point to the numerator when the feature is on, compared with 3 for the VPN
    /// connection feature.
    /// </summary>
    public int Weight => 1;

    public Task<bool> IsAvailable()
    {
        return Task.FromResult(true);
    }

    public Task<bool> IsEnabled()
    {
        // Only the quick-connect-on-startup flag decides the enabled state. The synchronous value
        // is wrapped in a completed task.
        return Task.FromResult(_autoConnectOnStartupManager.QuickConnectEnabledOnStartup());
    }

    public Task<bool> IsBlocked()
    {
        return _autoConnectOnStartupManager.AreAllAutoConnectTypesSelected();
    }

    public void TurnOn()
    {
        _autoConnectOnStartupManager.ToggleQuickConnect(true);
        // The publish is fire-and-forget through SafeIgnore, so TurnOn returns before the score is
        // recalculated. ToggleFeatureStatus, by contrast, awaits the publish.
        _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }

    public async Task ToggleFeatureStatus(bool enable)
    {
        _autoConnectOnStartupManager.ToggleQuickConnect(enable);
        await _eventFacade.Publish(new FeatureScoreChanged());
    }

    public async Task Handle(AutoConnectStateChanged notification, CancellationToken cancellationToken)
    {
        // Recalculate the score first; the interface re-reads the state on the message.
        await _eventFacade.Publish(new FeatureScoreChanged(), cancellationToken);
        await _eventFacade.PublishOnUIThreadAsync(new AutoConnectFeatureChangedMessage(), nameof(Handle), 57);
    }
}
