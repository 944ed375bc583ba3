/*
 * Drives the onboarding wizard as a Caliburn conductor with one active item. It shows a loading
 * screen, loads an ordered linked list of pages and activates them one at a time. The current node
 * decides whether this is the last page, and so which label the primary button shows. Each
 * primary-button press applies the current page's preferences in the background. It then either
 * advances to the next node or, on the last page, marks onboarding completed, closes and publishes
 * OnboardingCompleted. Deactivation refreshes auto-connect values before the base deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Application.ViewModels.Loading;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Enums;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.OnboardingV2
{
    public class OnboardingConductorViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly IOnboardingManager _onboardingManager;
        private readonly IOnboardingFeatureConfigurator _onboardingFeatureConfigurator;
        /// <summary>
        /// Node in _onboardingPages; its Next link drives navigation and the last-page check.
        /// </summary>
        private LinkedListNode<IOnboardingPage> _currentPage;
        private LinkedList<IOnboardingPage> _onboardingPages;
        private readonly IEventFacade _eventFacade;
        private readonly LoadingViewModel _loadingViewModel;
        private readonly IAutoConnectManager _autoConnectManager;
        private bool _isReady;

        private LinkedListNode<IOnboardingPage> CurrentPage
        {
            get => _currentPage;
            set
            {
                if (Equals(_currentPage, value))
                {
                    return;
                }
                // IsLastPage and PrimaryButtonText are both derived from the node, so both are
                // refreshed whenever it changes.
                _currentPage = value;
                NotifyOfPropertyChange(nameof(IsLastPage));
                NotifyOfPropertyChange(nameof(PrimaryButtonText));
                NotifyOfPropertyChange(nameof(CurrentPage));
            }
        }
        /// <summary>
        /// The label is looked up on every read, which is why a language change only needs a
        /// property notification.
        /// </summary>
        public string PrimaryButtonText => IsLastPage
            ? nameof(TranslationKeys.UiOnboardingFinalPageButton).GetValue()
            : nameof(TranslationKeys.UiOnboardingNextPageButton).GetValue();
        public bool IsReady
        {
            get => _isReady;
            set
            {
                if (_isReady == value) return;
                _isReady = value;
                NotifyOfPropertyChange(nameof(IsReady));
            }
        }

        /// <summary>
        /// Also true while CurrentPage is null, for example before the pages have loaded.
        /// </summary>
        public bool IsLastPage => CurrentPage?.Next == null;
        public LanguageButtonViewModel LanguageButton { get; }

        public OnboardingConductorViewModel(
            IOnboardingManager onboardingManager,
            IOnboardingFeatureConfigurator onboardingFeatureConfigurator,
            LanguageButtonViewModel languageButton,
            IEventFacade eventFacade,
            ITranslationProvider translationProvider,
            LoadingViewModel loadingViewModel,
            IAutoConnectManager autoConnectManager)
        {
            LanguageButton = languageButton;
            // Ties the language button's activation and deactivation to this conductor's
            // lifecycle.
            LanguageButton.ConductWith(this);
            _onboardingManager = onboardingManager;
            _onboardingFeatureConfigurator = onboardingFeatureConfigurator;
            _eventFacade = eventFacade;
            _loadingViewModel = loadingViewModel;
            _autoConnectManager = autoConnectManager;

            // Registers HandleLanguageChanged so the primary label is re-read after a language
            // switch.
            translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The loading screen is shown while the ordered pages load, then the first page
            // replaces it. An empty list gives a null First, which ActivateOnboardingPage skips.
            await ActivateItemAsync(_loadingViewModel, cancellationToken);
            await GetWizardPages();
            await ActivateOnboardingPage(_onboardingPages.First);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Set only after base activation has finished.
            IsReady = true;
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Auto-connect values are updated before the base deactivation runs.
            await _autoConnectManager.UpdateAutoConnectValues();
            await base.OnDeactivateAsync(close, cancellationToken);
        }

        private async Task NextPage()
        {
            await ActivateOnboardingPage(CurrentPage.Next);
        }

        public async Task NextPageOrClose()
        {
            IOnboardingPage currentPage = CurrentPage?.Value;

            // Preferences are applied on a background task handed to SafeIgnore instead of being
            // awaited, so navigation does not wait for it.
            Task.Run(async () => await ((IAcceptAware)currentPage).ApplyFeaturePreferences()).SafeIgnore();

            if (IsLastPage)
            {
                // On the last page onboarding is marked completed before the conductor closes.
                _onboardingManager.SetOnboardingAsCompleted();
                await Close();
            }
            else
            {
                await NextPage();
            }
        }

        public async Task Close()
        {
            await TryCloseAsync();
            // OnboardingCompleted is published only after TryCloseAsync returns.
            await _eventFacade.PublishAsync(new OnboardingCompleted());
        }

        private async Task ActivateOnboardingPage(LinkedListNode<IOnboardingPage> pageToActivate)
        {
            // Assigned even when null, so IsLastPage then reads true.
            CurrentPage = pageToActivate;
            if (CurrentPage?.Value == null)
            {
                return;
            }

            // In a one-active conductor, activating a new item deactivates the previous one, such
            // as the loading screen, without closing it.
            await ActivateItemAsync(CurrentPage.Value as Screen);
        }

        private async Task GetWizardPages()
        {
            _onboardingPages = await _onboardingFeatureConfigurator.GetOnboardingPagesOrdered();
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(PrimaryButtonText));
        }
    }
}
