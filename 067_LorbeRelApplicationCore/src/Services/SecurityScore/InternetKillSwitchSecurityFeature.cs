/*
 * Scores the internet kill switch setting. TurnOn and ToggleFeatureStatus first save that the user
 * has been informed that kill switches pause on trusted Wi-Fi. They then set the switch and fire a
 * score recalculation without awaiting it. On an InternetKillSwitchSettingsChanged notification,
 * the recalculation is awaited before the UI is told.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class InternetKillSwitchSecurityFeature : IInternetKillSwitchSecurityFeature, IEventHandler<InternetKillSwitchSettingsChanged>
{
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IEventFacade _eventFacade;

    public InternetKillSwitchSecurityFeature(IKillSwitchSettingsManager killSwitchSettingsManager, IAppSettingsManager appSettingsManager, IEventFacade eventFacade)
    {
        _killSwitchSettingsManager = killSwitchSettingsManager;
        _appSettingsManager = appSettingsManager;
        _eventFacade = eventFacade;
    }

    public int Weight => 1;

    public Task<bool> IsAvailable() => Task.FromResult(true);

    public async Task TurnOn()
    {
        _appSettingsManager.Save(s => s.UserIsInformedThatKillSwitchesPauseOnTrustedWifi = true);
        await _killSwitchSettingsManager.SetInternetKillSwitch(true);
        _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }

    public async Task ToggleFeatureStatus(bool enable)
    {
        // The informed flag is saved as true even when enable is false, so turning the switch off
        // also marks the user as informed.
        _appSettingsManager.Save(s => s.UserIsInformedThatKillSwitchesPauseOnTrustedWifi = true);
        await _killSwitchSettingsManager.SetInternetKillSwitch(enable);
        _ = _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
    }

    public Task<bool> IsEnabled()
    {
        // The value is read synchronously from the settings manager at call time and wrapped in a
        // completed task.
        return Task.FromResult(_killSwitchSettingsManager.IsInternetKillSwitchEnabled());
    }

    public async Task Handle(InternetKillSwitchSettingsChanged notification, CancellationToken cancellationToken)
    {
        await _eventFacade.Publish(new FeatureScoreChanged());
        await _eventFacade.PublishOnUIThreadAsync(new InternetKillSwitchFeatureStateChanged(), nameof(Handle), 53);
    }
}
