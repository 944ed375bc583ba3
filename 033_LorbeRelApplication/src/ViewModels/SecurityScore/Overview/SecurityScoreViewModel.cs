/*
 * Runs the main security score screen: a header with the score plus two lists of feature toggles,
 * one for network security and one for always-on protection. On each activation it refreshes the
 * score, logs a screen-open event, and activates every injected feature screen at the same time so
 * each can load its availability. It then builds both lists from the features that report
 * themselves available, hides the loader, and either marks the wizard completed (score 100) or
 * opens it when the wizard is not yet completed. Deactivation closes all the feature screens. The
 * title follows language changes through a subscription that Dispose removes.
 */
#nullable enable
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using ISecurityFeatureViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.ISecurityFeatureViewModel;

namespace LorbeRel.Application.ViewModels.SecurityScore.Overview
{
    public class SecurityScoreViewModel : Screen, IBreadcrumb, IDisposable
    {
        /// <summary>
        /// Every element is cast to Screen during activation and deactivation, so each
        /// implementation must derive from Screen or the cast throws.
        /// </summary>
        private readonly ISecurityFeatureViewModel[] _allSecurityFeatures;
        private readonly ITranslationProvider _translationProvider;
        private readonly ISecurityScoreWizard _scoreWizard;
        private readonly IEventFacade _eventFacade;
        private readonly ISecurityScore _securityScore;
        private IBreadcrumb? _parentCrumb;
        private SecurityScoreHeaderViewModel _securityScoreHeader;
        private ObservableCollection<ISecurityFeatureViewModel>? _networkSecurityGroup;
        private ObservableCollection<ISecurityFeatureViewModel>? _alwaysOnProtectionGroup;
        private bool _showNetworkSecurityGroup;
        private bool _showAlwaysOnProtectionGroup;
        private int _securityScoreValue;
        /// <summary>
        /// True from construction until ShowFeatureGroups has finished on the first activation.
        /// </summary>
        private bool _showLoader = true;

        public IBreadcrumb? ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange(nameof(ParentCrumb));
            }
        }

        public SecurityScoreViewModel(SecurityScoreHeaderViewModel securityScoreHeader,
            ISecurityScoreWizard scoreWizard,
            ITranslationProvider translationProvider,
            ISecurityScore securityScore,
            ISecurityFeatureViewModel[] securityFeatures,
            IEventFacade eventFacade)
        {
            _translationProvider = translationProvider;
            _allSecurityFeatures = securityFeatures;
            _eventFacade = eventFacade;
            _scoreWizard = scoreWizard;
            _securityScore = securityScore;
            // Read here for the initial value and read again on every activation.
            SecurityScore = _securityScore.Score;
            SecurityScoreHeader = securityScoreHeader;
            // Caliburn.Micro's ConductWith makes the header activate and deactivate together with
            // this screen.
            securityScoreHeader.ConductWith(this);
            // The handler only raises a Title change; Dispose removes the subscription.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public string Title
        {
            // The translation is looked up on every read, so raising PropertyChanged is enough to
            // show the new language.
            get => TranslationKeys.message_security_score.GetValue();
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Title));
            }
        }

        public SecurityScoreHeaderViewModel SecurityScoreHeader
        {
            get => _securityScoreHeader;
            set
            {
                if (Equals(_securityScoreHeader, value))
                {
                    return;
                }

                _securityScoreHeader = value;
                NotifyOfPropertyChange(nameof(SecurityScoreHeader));
            }
        }

        public ObservableCollection<ISecurityFeatureViewModel>? NetworkSecurityGroup
        {
            get => _networkSecurityGroup;
            set
            {
                if (Equals(_networkSecurityGroup, value))
                {
                    return;
                }

                _networkSecurityGroup = value;
                NotifyOfPropertyChange(nameof(NetworkSecurityGroup));
            }
        }

        public ObservableCollection<ISecurityFeatureViewModel>? AlwaysOnProtectionGroup
        {
            get => _alwaysOnProtectionGroup;
            set
            {
                if (Equals(_alwaysOnProtectionGroup, value))
                {
                    return;
                }

                _alwaysOnProtectionGroup = value;
                NotifyOfPropertyChange(nameof(AlwaysOnProtectionGroup));
            }
        }
        public bool ShowNetworkSecurityGroup
        {
            get => _showNetworkSecurityGroup;
            set
            {
                if (_showNetworkSecurityGroup == value)
                {
                    return;
                }

                _showNetworkSecurityGroup = value;
                NotifyOfPropertyChange(nameof(ShowNetworkSecurityGroup));
            }
        }
        public bool ShowAlwaysOnProtectionGroup
        {
            get => _showAlwaysOnProtectionGroup;
            set
            {
                if (_showAlwaysOnProtectionGroup == value)
                {
                    return;
                }

                _showAlwaysOnProtectionGroup = value;
                NotifyOfPropertyChange(nameof(ShowAlwaysOnProtectionGroup));
            }
        }

        public int SecurityScore
        {
            get => _securityScoreValue;
            set
            {
                if (_securityScoreValue == value)
                {
                    return;
                }

                _securityScoreValue = value;
                NotifyOfPropertyChange(nameof(SecurityScore));
            }
        }

        public bool ShowLoader
        {
            get => _showLoader;
            set
            {
                if (_showLoader == value)
                {
                    return;
                }

                _showLoader = value;
                NotifyOfPropertyChange(nameof(ShowLoader));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken token)
        {
            SecurityScore = _securityScore.Score;
            // The screen-open analytics event carries the score read just before it, with an empty
            // second value.
            _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.ScreenOpen, "security_score", string.Empty, SecurityScore))
                .SafeIgnore();
            // Awaited so the lists are built only after every feature's OnActivateAsync has
            // finished; DarkWebMonitorViewModel, for example, sets FeatureIsAvailable there.
            await ShowFeatureGroups();
            ShowLoader = false;
            // A score of 100 marks the wizard completed. Any other score opens the wizard whenever
            // it is not reported as completed.
            if (SecurityScore == 100)
            {
                _scoreWizard.SetCompleted();
            }
            else
            {
                if (!_scoreWizard.IsCompleted())
                {
                    // Goes through OpenWizard rather than StartWizard, so no click analytics are
                    // published. The returned task is not awaited, so activation ends without
                    // waiting for the modal.
                    SecurityScoreHeader.OpenWizard();
                }
            }
        }

        private async Task ShowFeatureGroups()
        {
            // All features are activated at the same time; if any activation throws, WhenAll
            // faults and the lists below are not built.
            await Task.WhenAll(_allSecurityFeatures.Select(async x =>
            {
                await ((Screen)x).ActivateAsync();
            }).ToArray());
            // Keeps non-null, available features in the matching group, sorted by ascending Order.
            // Each activation builds new collections, which replace the old ones and raise change
            // notifications.
            NetworkSecurityGroup =
                new BindableCollection<ISecurityFeatureViewModel>(_allSecurityFeatures.Where(l=>l != null && l.Group == FeatureGroup.NetworkSecurity && l.FeatureIsAvailable).OrderBy(l=>l.Order));
            AlwaysOnProtectionGroup =
                new BindableCollection<ISecurityFeatureViewModel>(_allSecurityFeatures.Where(l => l != null && l.Group == FeatureGroup.AlwaysOnProtection && l.FeatureIsAvailable).OrderBy(l => l.Order));
            // Only available features were added, so this is true exactly when the list is
            // non-empty.
            ShowNetworkSecurityGroup = NetworkSecurityGroup.Any(x => x.FeatureIsAvailable);
            ShowAlwaysOnProtectionGroup = AlwaysOnProtectionGroup.Any(x => x.FeatureIsAvailable);
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Passes true, so every feature screen is closed whatever the close argument was;
            // these closes also run at the same time.
            await Task.WhenAll(_allSecurityFeatures.Select(async x =>
            {
                await ((Screen)x).DeactivateAsync(true);
            }).ToArray());
        }

        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Title));
        }

        public void Dispose()
        {
            // Removes the same handler that the constructor registered.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
