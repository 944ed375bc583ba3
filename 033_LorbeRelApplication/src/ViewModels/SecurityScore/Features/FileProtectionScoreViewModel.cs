/*
 * Drives the file protection card of the security score screen. Availability is queried from the
 * feature when the screen activates and again on every ThreatProtectionAvailabilityChanged
 * message. The on or off state is never queried; it starts as off and then follows
 * FileProtectionStateHaveChanged messages. ToggleFeature publishes interaction and analytics
 * events, then asks the feature to turn on or off. The displayed state changes only when a later
 * state message arrives. While a transition is reported, the three-state value is null and
 * toggling does nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Melranex.Logging.Abstractions;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.SecurityScore.Features
{
    public class FileProtectionScoreViewModel : Screen, ISecurityFeatureViewModel,
        IUiEventHandler<FileProtectionStateHaveChanged>,
        IEventHandler<ThreatProtectionAvailabilityChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IFileProtectionSecurityFeature _securityFeature;

        /// <summary>
        /// Each setter in this class returns early on an equal value, so PropertyChanged is raised
        /// only on a real change.
        /// </summary>
        private bool _featureIsAvailable;
        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            set
            {
                if (_featureIsAvailable == value)
                {
                    return;
                }

                _featureIsAvailable = value;
                NotifyOfPropertyChange(nameof(FeatureIsAvailable));
            }
        }

        private bool _featureIsEnabled;
        public bool FeatureIsEnabled
        {
            get => _featureIsEnabled;
            set
            {
                if (_featureIsEnabled == value)
                {
                    return;
                }

                _featureIsEnabled = value;
                NotifyOfPropertyChange(nameof(FeatureIsEnabled));
            }
        }

        /// <summary>
        /// True means on and false means off. Null means a TurningOn or TurningOff state was
        /// reported. ToggleFeature reads this value, not FeatureIsEnabled, to choose a direction.
        /// </summary>
        private bool? _fileProtectionThreeState;
        public bool? FileProtectionThreeState
        {
            get => _fileProtectionThreeState;
            set
            {
                if (_fileProtectionThreeState == value)
                {
                    return;
                }

                _fileProtectionThreeState = value;
                NotifyOfPropertyChange(nameof(FileProtectionThreeState));
            }
        }

        public FileProtectionScoreViewModel(
            IEventFacade eventFacade,
            IFileProtectionSecurityFeature securityFeature)
        {
            _eventFacade = eventFacade;
            _securityFeature = securityFeature;
            // Sets both FeatureIsEnabled and the three-state value to false. The card shows off
            // until the first state message arrives.
            UpdateFeatureIsEnabled(false);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Re-read on every activation, so a change made while the screen was inactive is
            // picked up.
            FeatureIsAvailable = await _securityFeature.IsAvailable();
        }

        public FeatureGroup Group => FeatureGroup.AlwaysOnProtection;
        public int Order => 4;

        public async Task ToggleFeature()
        {
            // Null means a transition is still running, so a click during it is ignored rather
            // than queued.
            if (FileProtectionThreeState is null)
            {
                return;
            }

            // False leads to turning on, and true leads to turning off. Neither branch touches the
            // state here; it changes only when the feature reports back through Handle.
            if (FileProtectionThreeState == false)
            {
                // The publish tasks are handed to SafeIgnore without await, so TurnOn starts
                // without waiting for the events to be delivered.
                _eventFacade.Publish(new SecurityScoreFileProtectionToggledOn()).SafeIgnore();
                SliderAnalyticClicked(true);
                await _securityFeature.TurnOn();
            }
            else
            {
                _eventFacade.Publish(new SecurityScoreFileProtectionToggledOff()).SafeIgnore();
                SliderAnalyticClicked(false);
                await _securityFeature.TurnOff();
            }
        }

        public void MoreOptions()
        {
            _eventFacade.Publish(new SecurityScoreTPFileProtectionClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Default, "more_options_file_protection",
                "security_score")).SafeIgnore();
            // The task returned by PublishOnUIThreadAsync is neither awaited nor passed to
            // SafeIgnore.
            _eventFacade.PublishOnUIThreadAsync(new DisplayThreatProtectionFilesTab());
        }

        public async Task Handle(FileProtectionStateHaveChanged message, CancellationToken cancellationToken)
        {
            // During a transition, only the three-state value goes to null and FeatureIsEnabled
            // keeps its last value. For example, On, then TurningOff, then Off gives true/true,
            // then true/null, then false/false.
            if (message.State is ThreatProtectionFeatureState.TurningOn or ThreatProtectionFeatureState.TurningOff)
            {
                UpdateFileProtectionIsBusy();
                return;
            }

            // Any state other than On, including every value besides the two transitional ones,
            // counts as disabled.
            UpdateFeatureIsEnabled(message.State == ThreatProtectionFeatureState.On);
            await Task.CompletedTask;
        }

        public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // The message's contents are not read; availability is always asked of the feature
            // again.
            FeatureIsAvailable = await _securityFeature.IsAvailable();
        }

        private void UpdateFileProtectionIsBusy()
        {
            FileProtectionThreeState = null;
        }

        /// <summary>
        /// Keeps the boolean and three-state properties in step once a settled state is known.
        /// </summary>
        private void UpdateFeatureIsEnabled(bool isEnabled)
        {
            FeatureIsEnabled = isEnabled;
            FileProtectionThreeState = isEnabled;
        }

        private void SliderAnalyticClicked(bool enabled)
        {
            // Records the direction the user chose, "on" or "off", before the feature call is
            // made.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Toggle, "file_protection", "security_score",
                enabled ? "on" : "off")).SafeIgnore();
        }
    }
}
