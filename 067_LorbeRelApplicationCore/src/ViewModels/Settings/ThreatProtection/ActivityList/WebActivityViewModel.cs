/*
 * Backs the web tab of threat protection activity. It keeps a bindable list of referrers fetched
 * from the URL protection service and a list of web-area threat categories, and it runs user
 * commands to block, allow, remove or inspect referrers. Each command that changes referrers calls
 * the service and then reloads the whole list through UpdateWebsitesAsync. Reloads come from a
 * five-second dispatcher timer started by SetUpdateTimer(true) and from bus messages this class
 * subscribes to in its constructor. Detail popups are tracked by referrer id, so each referrer
 * gets at most one window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources.Properties;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Controls;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Shared;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ActivityList
{
    public class WebActivityViewModel : Screen,
                                        ITabItem,
                                        IHandle<UpdateReferrersListMessage>,
                                        IHandle<ActiveProtectionsListChangedMessage>,
                                        IHandle<WebPopupCloseMessage>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IUrlProtectionService _urlProtectionService;
        private readonly IMessagingBus _messagingBus;
        private readonly IWindowManager _windowManager;
        private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
        private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Maps a referrer id to its open detail popup. ShowDetails adds entries and the
        /// WebPopupCloseMessage handler removes them. A repeat request for the same id focuses the
        /// existing window, because Dictionary.Add would throw on a duplicate key.
        /// </summary>
        private readonly Dictionary<int, ReferrersDetailsOldViewModel> _openedWebDetailsPopups = new Dictionary<int, ReferrersDetailsOldViewModel>();
        private IObservableCollection<Referrer> _websites;
        private ObservableCollection<ThreatCategory> _threatCategories = new ObservableCollection<ThreatCategory>();

        /// <summary>
        /// Null while refresh is off. SetupTimers creates a timer only when this is null, so
        /// repeated enables don't stack timers.
        /// </summary>
        private DispatcherTimer? _uiRefreshTimer;

        private bool _showCautionBar;
        private bool _isExpanded = true;

        /// <summary>
        /// Always returns the translated tab title; the empty setter discards any value assigned
        /// through this type.
        /// </summary>
        public new string Name
        {
            get => TranslationKeys.NavigationThreatProtectionWebTab.GetValue();
            set { }
        }

        public bool ShowIcon { get; set; }

        public IconTypes IconType { get; set; }

        public override string DisplayName { get; set; } = Translations.WebActivityTabName;

        public bool ShowCautionBar
        {
            get => _showCautionBar;
            set => Set(ref _showCautionBar, value);
        }

        public IObservableCollection<Referrer> Websites
        {
            get => _websites;
            set => Set(ref _websites, value);
        }

        public ObservableCollection<ThreatCategory> ThreatCategories
        {
            get => this._threatCategories;
            set => Set(ref this._threatCategories, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => Set(ref _isExpanded, value);
        }

        public DisclaimerViewModel Disclaimer { get; }

        public WebActivityViewModel(
            IEventFacade eventFacade,
            IMessageBoxService messageBoxService,
            IUrlProtectionService urlProtectionService,
            IThreatProtectionCategoriesManager threatProtectionCategoriesManager,
            IMessagingBus messagingBus,
            IWindowManager windowManager,
            IThreatProtectionDemandResolver threatProtectionDemandResolver,
            DisclaimerViewModel disclaimerViewModel,
            ITranslationProvider translationProvider)
        {
            Disclaimer = disclaimerViewModel;
            _eventFacade = eventFacade;
            _messageBoxService = messageBoxService;
            _urlProtectionService = urlProtectionService;
            _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
            _messagingBus = messagingBus;
            _windowManager = windowManager;
            _threatProtectionDemandResolver = threatProtectionDemandResolver;
            _translationProvider = translationProvider;
            // Registers the IHandle implementations, so referrer-update, protection-change and
            // popup-close messages reach this instance.
            _eventFacade.Subscribe(this);

            // Starts with an empty list so the view has something to bind to before the first
            // fetch.
            Websites = new BindableCollection<Referrer>();
        }

        public async Task ClearHistory()
        {
            // Open popups are closed before the history is wiped. Their map entries are removed
            // only by the WebPopupCloseMessage handler, not here.
            _openedWebDetailsPopups.ForEach(x => x.Value.Close());
            // Emptying the list locally clears the view at once, without waiting for the service
            // call.
            Websites.Clear();
            await _urlProtectionService.ClearHistory();
            await UpdateWebsitesAsync();
        }

        public async Task ClearStats()
        {
            // Unlike ClearHistory, the list isn't emptied first; the reload replaces it once the
            // service has cleared the statistics.
            _openedWebDetailsPopups.ForEach(x => x.Value.Close());
            await _urlProtectionService.ClearStats();
            await UpdateWebsitesAsync();
        }

        public async Task SetUpdateTimer(bool enabled)
        {
            // Enabling creates the timer if needed, loads referrers and refreshes categories.
            // Disabling stops and drops the timer, so a later enable builds a new one and reloads.
            if (enabled)
            {
                await SetupTimers();
                await RefreshThreatCategories();
            }
            else
            {
                _uiRefreshTimer?.Stop();
                _uiRefreshTimer = null;
            }
        }

        public async Task Block(Referrer website)
        {
            // Block and Unblock both reload the full list afterwards, and that reload also sends
            // the new allowed state to any open popup for the referrer.
            await _urlProtectionService.BlockReferrer(website);
            await UpdateWebsitesAsync();
        }

        public void ShowSettings()
        {
            // The returned task is discarded rather than awaited.
            _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionSettingsModalMessage());
        }

        public async Task Unblock(Referrer website)
        {
            await _urlProtectionService.AllowReferrer(website);
            await UpdateWebsitesAsync();
        }

        public async Task Remove(Referrer websiteInfo)
        {
            string confirmationText = Translations.RemoveRefererFromHistoryConfirmationText;

            // Only an explicit true continues; false or null leaves the history and popups
            // unchanged.
            if (_messageBoxService.ShowYesNoConfirmation(confirmationText, Translations.Yes, Translations.No) != true)
            {
                return;
            }

            // Closes this referrer's open popup so it doesn't outlive the history entry being
            // removed.
            if (_openedWebDetailsPopups.ContainsKey(websiteInfo.Id))
            {
                _openedWebDetailsPopups[websiteInfo.Id].Close();
            }

            await _urlProtectionService.RemoveReferrerFromHistory(websiteInfo);
            await UpdateWebsitesAsync();
        }

        public async Task ShowDetails(Referrer referrer)
        {
            if (_openedWebDetailsPopups.ContainsKey(referrer.Id))
            {
                _openedWebDetailsPopups[referrer.Id].Focus();
                return;
            }

            ReferrersDetailsOldViewModel popup = new ReferrersDetailsOldViewModel(_messagingBus, _eventFacade, _urlProtectionService);
            popup.InitWithReferer(referrer);
            // The popup is registered before the window is awaited, so a repeated request during
            // the show finds the id and focuses the window instead.
            _openedWebDetailsPopups.Add(referrer.Id, popup);
            await _windowManager.ShowWindowAsync(popup);
            // Raised only when a new popup opens; focusing an existing one raises nothing.
            _messagingBus.RaiseEvent<ThreatProtectionReferrerDetailsNotification>(new ThreatProtectionReferrerDetailsNotification("529xkg365"));
        }

        public void ToggleExpanded()
        {
            IsExpanded = !IsExpanded;
        }

        public async Task TurnUrlProtectionsOn()
        {
            // Turn on web protection
            ThreatCategory[] categories = (await _threatProtectionCategoriesManager.GetThreatCategoriesAsync())
                .Where(l => l.CategoryArea == BlockableCategoryArea.Web && l.Enabled == false)
                .ToArray();

            // Starts false when no web category is disabled, so the demand resolver isn't asked
            // and nothing changes. Otherwise it takes the user's answer: with two disabled
            // categories, acceptance enables both and refusal enables neither.
            bool allowedAllDemands = categories.Any();
            if (allowedAllDemands)
            {
                allowedAllDemands = await _threatProtectionDemandResolver.UserAcceptedAllDemands();
            }

            if (allowedAllDemands == false)
            {
                return;
            }

            foreach (var category in categories)
            {
                // Switches on only the categories found disabled above.
                _threatProtectionCategoriesManager.SetAllowedCategory(category.Id, true);
            }
        }

        public async Task HandleAsync(UpdateReferrersListMessage message, CancellationToken token)
        {
            await UpdateWebsitesAsync();
        }

        public async Task HandleAsync(ActiveProtectionsListChangedMessage message, CancellationToken token)
        {
            var wasShowingCautionBar = ShowCautionBar;

            await RefreshThreatCategories();

            // True only when the caution bar went from shown to hidden, that is, when every web
            // category has just become enabled. Shown before and hidden after gives true; hidden
            // before gives false in every case.
            bool protectionToggledOn = wasShowingCautionBar && ShowCautionBar == false;
            if (protectionToggledOn)
            {
                IsExpanded = true;
            }
        }

        private async Task UpdateWebsitesAsync()
        {
            // A null result leaves the current list and the popups untouched.
            var referrers = (await _urlProtectionService.GetReferrers())?.ToList();
            if (referrers == null)
            {
                return;
            }

            // Contents are replaced in place, so the view keeps its binding to the same collection
            // instance. Refresh then raises a reset notification for the whole list.
            Websites.Clear();
            Websites.AddRange(referrers);
            Websites.Refresh();

            // Update opened popups
            foreach (Referrer referrer in Websites.Where(l => _openedWebDetailsPopups.ContainsKey(l.Id)))
            {
                // Allowed is the inverse of IsBlocked. Only referrers that are still in the new
                // list and have an open popup get an event, so an open popup whose referrer has
                // gone receives nothing.
                var eTarget = new ThreatProtectionReferrerFilterStateChangedFromMainList { Id = referrer.Id, Allowed = referrer.IsBlocked == false };
                // The publish task is not awaited, so this method can return before the popups
                // have handled the events.
                _eventFacade.PublishOnUIThreadAsync(eTarget);
            }
        }

        private async Task SetupTimers()
        {
            if (_uiRefreshTimer == null)
            {
                // Each tick refetches the full referrer list every five seconds.
                _uiRefreshTimer = new DispatcherTimer
                {
                    Interval = TimeSpan.FromSeconds(5)
                };

                // DispatcherTimer raises Tick on the dispatcher thread that created it, so the
                // bound collections change on that thread.
                _uiRefreshTimer.Tick += async (sender, args) =>
                {
                    await UpdateWebsitesAsync();
                };
                _uiRefreshTimer.Start();

                // Loads at once so the list fills without waiting for the first tick.
                await UpdateWebsitesAsync();
            }
        }

        private async Task RefreshThreatCategories()
        {
            var categories = (await _threatProtectionCategoriesManager.GetThreatCategoriesAsync())
                .Where(l => l.CategoryArea == BlockableCategoryArea.Web);

            ThreatCategories.Clear();
            ThreatCategories.AddRange(categories);

            // The bar shows when any web category is disabled. With no web categories, All returns
            // true, so the bar stays hidden.
            ShowCautionBar = ThreatCategories.All(l => l.Enabled) == false;
        }

        public Task HandleAsync(WebPopupCloseMessage message, CancellationToken cancellationToken)
        {
            // Ids that aren't in the map, such as a popup already removed, are ignored.
            if (_openedWebDetailsPopups.ContainsKey(message.Id))
            {
                _openedWebDetailsPopups.Remove(message.Id);
            }

            return Task.CompletedTask;
        }
    }
}
