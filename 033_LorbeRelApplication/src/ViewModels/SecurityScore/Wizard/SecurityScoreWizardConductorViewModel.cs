/*
 * Drives a step-by-step wizard of feature pages, showing one page at a time and moving forward or
 * back through them. On activation it drops hidden pages, activates the first page whose feature
 * is available, and flags the first and last available pages. Navigation then skips unavailable
 * pages in the chosen direction. The active page's state sets the two button labels and the
 * enabled and busy flags, which are refreshed whenever a page is activated or a WizardUpdateUi
 * message arrives. Closing marks the score wizard completed, and clicks and navigation publish
 * analytics and interaction events through the event facade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.ViewModels.SecurityScore.Controls.ProgressRing;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Resources;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using LorbeRel.Shared;
using ILog = Melranex.Logging.Abstractions.ILog;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;
using WizardNavigation = LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard.WizardNavigation;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard
{
    public class SecurityScoreWizardConductorViewModel : Conductor<Screen>.Collection.OneActive,
        IUiEventHandler<SecurityScoreChanged>,
        IUiEventHandler<CloseWizard>,
        IUiEventHandler<WizardUpdateUi>,
        IEventHandler<ThreatProtectionAvailabilityChanged>
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Every injected page, sorted by Order once in the constructor; it is kept whole so hidden
        /// pages can be filtered again on each activation.
        /// </summary>
        private readonly List<IWizardPageViewModel> _allWizardPages;
        /// <summary>
        /// Visible pages that navigation indexes into; GetWizardPages replaces this list on every
        /// activation.
        /// </summary>
        private List<IWizardPageViewModel> _wizardPages;
        private readonly ISecurityScoreWizard _scoreWizard;
        private readonly IEventFacade _eventFacade;
        private readonly ICrashReporting _crashReporting;

        /// <summary>
        /// Page last passed to ActivateItemAsync, or null if that item was not a wizard page; all
        /// derived flags and button texts read from it.
        /// </summary>
        private IWizardPageViewModel _currentPage;

        /// <summary>
        /// Guards OnClose so a repeated close request sends analytics and deactivates only once; it
        /// is reset on each activation so a reopened wizard can close again.
        /// </summary>
        private bool _closeCalled;
        private int _securityScore;
        private string _primaryButtonText;
        private string _secondaryButtonText;
        private SecurityScoreProgressViewModel _progressCircle;

        public SecurityScoreWizardConductorViewModel(
            IEnumerable<IWizardPageViewModel> wizardPages,
            ISecurityScoreWizard scoreWizard,
            IEventFacade eventFacade,
            ICrashReporting crashReporting)
        {
            _scoreWizard = scoreWizard;
            ProgressCircle = new SecurityScoreProgressViewModel();

            _allWizardPages = wizardPages.OrderBy(l => l.Order).ToList();
            // Until the first activation filters hidden pages, the visible list is the same list
            // object as the full one.
            _wizardPages = _allWizardPages;

            _eventFacade = eventFacade;
            _crashReporting = crashReporting;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _closeCalled = false;

            // Must run before navigation so the first page is chosen from the currently visible
            // pages only.
            GetWizardPages();

            // Passing null as the current page starts at index 0 and moves forward past
            // unavailable pages; a null result leaves no page active.
            var page = await GetWizardPageWrapper(null, WizardNavigation.Next);
            if (page != null)
            {
                await ActivateItemAsync(page, default);
            }

            // First and last flags are recomputed on every activation because page availability
            // can differ between activations.
            await SetupFirstPage();
            await SetupLastPage();
            await base.OnActivateAsync(cancellationToken);
        }

        public override async Task ActivateItemAsync(Screen item, CancellationToken cancellationToken = default)
        {
            // Set before the base activation so that UpdateUI, which runs afterwards, reads the
            // new page's state.
            _currentPage = item as IWizardPageViewModel;

            await base.ActivateItemAsync(item, cancellationToken);

            await UpdateUI();
        }

        private async Task UpdateUI()
        {
            NotifyOfPropertyChange(nameof(IsFirstPage));
            NotifyOfPropertyChange(nameof(IsLastPage));
            NotifyOfPropertyChange(nameof(IsBusy));
            NotifyOfPropertyChange(nameof(FeatureIsEnabled));
            NotifyOfPropertyChange(nameof(IsEnabled));

            // Once the page's feature is on, the primary button only advances, showing Close on
            // the last page, and the secondary shows the page's own label; while the feature is
            // off, the primary shows the page's action label and the secondary offers Skip.
            if (FeatureIsEnabled)
            {
                PrimaryButtonText = _currentPage?.IsLastPage == true
                    ? TranslationKeys.TextButtonCloseLabel.GetValue()
                    : TranslationKeys.ButtonNextLabel.GetValue();

                SecondaryButtonText = _currentPage?.SecondaryButtonTextLabel;
            }
            else
            {
                PrimaryButtonText = _currentPage?.PrimaryButtonTextLabel;
                SecondaryButtonText = TranslationKeys.ButtonSkip.GetValue();
            }
        }

        /// <summary>
        /// Matches UpdateUI's labels: with the feature off, the primary button runs the page's
        /// Enable; with it on, it advances exactly like the secondary button, including the skip
        /// analytics.
        /// </summary>
        public async Task PrimaryAction()
        {
            if (!FeatureIsEnabled)
            {
                await _currentPage.Enable();
            }
            else
            {
                await SecondaryAction();
            }
        }

        public async Task SecondaryAction()
        {
            // Sent for every secondary click and for primary clicks on an enabled feature, tagged
            // with the current page's group.
            SendButtonClickedAnalytics("skip_this_step");
            await NextPageOrClose();
        }

        public async Task NextPage()
        {
            _eventFacade.Publish(new SecurityScoreWizardNextClicked()).SafeIgnore();

            var page = await GetWizardPageWrapper(ActiveItem, WizardNavigation.Next);
            if (page != null)
            {
                await ActivateItemAsync(page, default);
            }
        }

        public async Task PreviousPage()
        {
            _eventFacade.Publish(new SecurityScoreWizardPreviousClicked()).SafeIgnore();

            var page = await GetWizardPageWrapper(ActiveItem, WizardNavigation.Back);
            if (page != null)
            {
                await ActivateItemAsync(page, default);
            }
        }

        public async Task OnClose()
        {
            if (_closeCalled)
            {
                return;
            }

            // Set before any await so that a second call arriving during deactivation returns
            // early.
            _closeCalled = true;

            SendButtonClickedAnalytics("close");

            // Closing through this method always marks the wizard completed; the check avoids
            // setting the flag again when it is already set.
            if (!_scoreWizard.IsCompleted())
            {
                _scoreWizard.SetCompleted();
            }

            // Passing true to DeactivateAsync closes the current page rather than only
            // deactivating it.
            await (_currentPage as Screen).DeactivateAsync(true);
        }

        public async Task Handle(SecurityScoreChanged message, CancellationToken cancellationToken)
        {
            SecurityScore = message.SecurityScore;
            // The score is copied into the progress ring so both bindings show the same value.
            ProgressCircle.Value = message.SecurityScore;
            await Task.CompletedTask;
        }

        public async Task Handle(CloseWizard message, CancellationToken cancellationToken)
        {
            await TryCloseAsync();
        }

        public async Task Handle(WizardUpdateUi message, CancellationToken cancellationToken)
        {
            await UpdateUI();
        }

        public async Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
        {
            // When an availability change makes the shown page's feature unavailable, the wizard
            // moves past that page, or closes if it is the last one.
            if (_currentPage != null && !await _currentPage.FeatureIsAvailable())
            {
                await NextPageOrClose();
            }
        }

        private async Task NextPageOrClose()
        {
            // On the last page there is nowhere to advance, so the step counts as a skip and the
            // wizard closes; otherwise NextPage publishes its own next-clicked event.
            if (_currentPage.IsLastPage)
            {
                _eventFacade.Publish(new SecurityScoreWizardSkipClicked()).SafeIgnore();
                await TryCloseAsync();
            }
            else
            {
                await NextPage();
            }
        }

        private async Task<Screen> GetWizardPageWrapper(Screen currentPage, WizardNavigation navigation)
        {
            var page = await GetWizardPage(currentPage, navigation);
            // Every null result is logged and sent to crash reporting, including stepping past
            // either end of the list or an empty visible list; callers then keep the current page.
            if (page != null)
            {
                return page;
            }
            else
            {
                _log.Warn("SecurityScore - GetWizardPage returned null");
                _crashReporting.SendException(new GetWizardPageReturnedNullException("GetWizardPage returned null"), true, true).SafeIgnore();
                return null;
            }
        }

        private async Task<Screen> GetWizardPage(Screen currentPage, WizardNavigation navigation)
        {
            try
            {
                IWizardPageViewModel nextPage;
                if (currentPage == null)
                {
                    nextPage = _wizardPages[0];
                }
                else
                {
                    // The navigation enum's integer value is added as the step, so that value
                    // decides the direction. An index past either end returns null rather than
                    // wrapping around.
                    var index = _wizardPages.IndexOf(currentPage as IWizardPageViewModel) + (int)navigation;

                    if (index < 0 || index > _wizardPages.Count - 1)
                    {
                        return null;
                    }

                    nextPage = _wizardPages[index];
                }

                // An unavailable page is skipped by recursing from it in the same direction, so a
                // run of unavailable pages ends at the next available page or at null past the
                // end.
                if (await nextPage.FeatureIsAvailable())
                {
                    return nextPage as Screen;
                }
                else
                {
                    return await GetWizardPage(nextPage as Screen, navigation);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as indexing an empty visible list or an availability check
                // that throws, becomes a null page instead of reaching the caller.
                _log.Error("SecurityScore - GetWizardPages threw exception.", ex);
                return null;
            }
        }

        private void GetWizardPages()
        {
            // Rebuilt from the full list each time, so pages hidden since the last activation drop
            // out and pages no longer hidden return, sorted by Order.
            _wizardPages = _allWizardPages.Where(x => x.IsHidden == false).OrderBy(l => l.Order).ToList();
        }

        private async Task SetupFirstPage()
        {
            // Flags are cleared first so a page marked first on an earlier activation does not
            // keep the mark; if no page is available, none is marked.
            _wizardPages.ForEach(x => x.UnsetAsFirstPage());

            foreach (var page in _wizardPages.OrderBy(x => x.Order))
            {
                if (await page.FeatureIsAvailable())
                {
                    page.SetAsFirstPage();
                    return;
                }
            }
        }

        private async Task SetupLastPage()
        {
            _wizardPages.ForEach(x => x.UnsetAsLastPage());

            // Mirrors SetupFirstPage from the highest Order down, so with pages of Order 1, 2 and
            // 3 where 3 is unavailable, page 2 becomes last.
            foreach (var page in _wizardPages.OrderByDescending(x => x.Order))
            {
                if (await page.FeatureIsAvailable())
                {
                    page.SetAsLastPage();
                    return;
                }
            }
        }

        private void SendButtonClickedAnalytics(string itemName)
        {
            var itemGroup = string.Empty;

            // The item group comes from the current page's type; any other type, or a null page,
            // leaves it empty.
            switch (_currentPage)
            {
                case VpnConnectionWizardViewModel _:
                    itemGroup = "quick_connect_wizard";
                    break;

                case KillSwitchWizardViewModel _:
                    itemGroup = "internet_kill_switch_wizard";
                    break;

                case WebProtectionWizardViewModel _:
                    itemGroup = "web_protection_wizard";
                    break;

                case FileProtectionWizardViewModel _:
                    itemGroup = "file_protection_wizard";
                    break;

                case DarkWebMonitorWizardViewModel _:
                    itemGroup = "dwm_wizard";
                    break;

                case MFAWizardViewModel _:
                    itemGroup = "mfa_wizard";
                    break;

            }

            _eventFacade.Publish(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Button, itemName, itemGroup)).SafeIgnore();
        }

        #region Properties

        public int SecurityScore
        {
            get => _securityScore;
            set
            {
                // Setters here return early on an equal value, so a repeated value raises no
                // change notification.
                if (_securityScore == value)
                {
                    return;
                }

                _securityScore = value;
                NotifyOfPropertyChange(nameof(SecurityScore));
            }
        }

        public string PrimaryButtonText
        {
            get => _primaryButtonText;
            set
            {
                // Ordinal comparison, so labels that differ only in case count as changed.
                if (string.Equals(_primaryButtonText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _primaryButtonText = value;

                NotifyOfPropertyChange(nameof(PrimaryButtonText));
            }
        }

        public string SecondaryButtonText
        {
            get => _secondaryButtonText;
            set
            {
                if (string.Equals(_secondaryButtonText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _secondaryButtonText = value;

                NotifyOfPropertyChange(nameof(SecondaryButtonText));
            }
        }

        /// <summary>
        /// These derived flags read false when no page is current; they have no setters, so
        /// UpdateUI raises their change notifications.
        /// </summary>
        public bool IsBusy => _currentPage?.IsBusy == true;

        public bool FeatureIsEnabled => _currentPage?.FeatureIsEnabled == true;

        /// <summary>
        /// True while the current page's feature is off, including when no page is current.
        /// </summary>
        public bool IsEnabled => !FeatureIsEnabled;

        public bool IsFirstPage => _currentPage?.IsFirstPage == true;

        public bool IsLastPage => _currentPage?.IsLastPage == true;

        public SecurityScoreProgressViewModel ProgressCircle
        {
            get => _progressCircle;
            set
            {
                if (Equals(_progressCircle, value))
                {
                    return;
                }

                _progressCircle = value;
                NotifyOfPropertyChange(nameof(ProgressCircle));
            }
        }

        #endregion
    }
}
