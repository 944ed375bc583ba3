/*
 * Scores the internet kill switch setting: the feature is always available and is enabled when the
 * settings manager reports the switch on. TurnOn and ToggleFeatureStatus write the setting and
 * publish FeatureScoreChanged without waiting for the recalculation. When
 * InternetKillSwitchSettingsChanged arrives, the handler publishes the score trigger and then
 * notifies the UI. That UI event carries no state.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class InternetKillSwitchSecurityFeature : IInternetKillSwitchSecurityFeature, BrareVan.Communication.InProcess.IEventHandler<InternetKillSwitchSettingsChanged>
    {
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IEventFacade _eventFacade;

        public InternetKillSwitchSecurityFeature(IKillSwitchSettingsManager killSwitchSettingsManager,
            IEventFacade eventFacade)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _eventFacade = eventFacade;
        }

        public int Weight => 2;

        public Task<bool> IsAvailable()
        {
            return Task.FromResult(true);
        }

        public async Task TurnOn()
        {
            await _killSwitchSettingsManager.SetInternetKillSwitch(enable: true);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }

        public async Task ToggleFeatureStatus(bool enable)
        {
            await _killSwitchSettingsManager.SetInternetKillSwitch(enable);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }

        public Task<bool> IsEnabled()
        {
            // The setting is read synchronously and wrapped in a completed task to fit the
            // asynchronous interface.
            var internetKillSwitchEnabled = _killSwitchSettingsManager.IsInternetKillSwitchEnabled();
            return Task.FromResult(internetKillSwitchEnabled);
        }

        public async Task Handle(InternetKillSwitchSettingsChanged notification, CancellationToken cancellationToken)
        {
            await _eventFacade.Publish(new FeatureScoreChanged());
            await _eventFacade.PublishOnUIThreadAsync(new InternetKillSwitchFeatureStateChanged());
        }
    }
}
