/*
 * Keeps the Blocked Websites tab list of blocked referrers, narrowed by a search text, and offers
 * unblock, remove-from-history and clear-all-history actions. While the tab is enabled, a periodic
 * task polls every 5 seconds. A poll rebuilds the list only if the service reports the referrers
 * list changed; on-demand rebuilds skip that check. Every rebuild runs through the dispatcher.
 * During a rebuild the service must be started; all referrers are fetched, open detail popups get
 * their blocked state, and Websites receives the blocked, search-matching ones in one replacement.
 * Search typing is debounced, and polling is paused while the search-driven rebuild runs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Localization.Interfaces;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.ReferrersActions;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Microsoft.Extensions.Logging;
using MediatR;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web
{
    public class ThreatProtectionWebBlockedReferrersViewModel : Screen, ITabItem, IDisposable,
        IUiEventHandler<UpdateReferrersList>,
        IUiEventHandler<WebProtectionReferrersShowDetails>,
        IUiEventHandler<WebProtectionReferrersRemove>,
        IUiEventHandler<WebProtectionReferrersUnblock>
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IEventFacade _eventFacade;
        private readonly IWebProtectionService _webProtectionService;
        private readonly IThreatProtectionReferrersPopupsManager _referrersPopupsManager;
        /// <summary>
        /// Every rebuild of the list goes through this dispatcher, whether it comes from an action,
        /// a message or the timer.
        /// </summary>
        private readonly IDispatcher _dispatcher;

        private string _searchPattern;
        /// <summary>
        /// A 5-second poll interval, used when the task is created and applied again each time it
        /// is started.
        /// </summary>
        private readonly TimeSpan _referrerUpdateInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Created in the constructor but not started until the tab is enabled or a search
        /// completes.
        /// </summary>
        private readonly IPeriodicTask _periodicTask;

        #region Properties
        public string Name
        {
            get => TranslationKeys.TrBlockedWebsites.GetValue();
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        private bool _showIcon;
        public bool ShowIcon
        {
            get => _showIcon;
            set
            {
                if (_showIcon == value)
                {
                    return;
                }
                _showIcon = value;
                NotifyOfPropertyChange(nameof(ShowIcon));
            }
        }

        private IconTypes _iconType;
        public IconTypes IconType
        {
            get => _iconType;
            set
            {
                if (_iconType == value)
                {
                    return;
                }
                _iconType = value;
                NotifyOfPropertyChange(nameof(IconType));
            }
        }

        private bool _isSearchPatternEmpty = true;
        public bool IsSearchPatternEmpty
        {
            get => _isSearchPatternEmpty;
            set
            {
                if (_isSearchPatternEmpty == value)
                {
                    return;
                }
                _isSearchPatternEmpty = value;
                NotifyOfPropertyChange(nameof(IsSearchPatternEmpty));
            }
        }

        private double _listHeight;
        public double ListHeight
        {
            get => _listHeight;
            set
            {
                if (_listHeight == value)
                {
                    return;
                }
                _listHeight = value;
                NotifyOfPropertyChange(nameof(ListHeight));
            }
        }

        private bool _noResultsFound = false;

        public bool NoResultsFound
        {
            get => _noResultsFound;
            set
            {
                if (_noResultsFound == value)
                {
                    return;
                }

                _noResultsFound = value;
                NotifyOfPropertyChange(nameof(NoResultsFound));
            }
        }

        /// <summary>
        /// ReplaceRange swaps the whole contents in one call on each rebuild.
        /// </summary>
        public ObservableRangeCollection<Referrer> Websites { get; } = new ObservableRangeCollection<Referrer>();
        #endregion

        public ThreatProtectionWebBlockedReferrersViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            IWebProtectionService webProtectionService,
            IThreatProtectionReferrersPopupsManager referrersPopupsManager,
            IDispatcher dispatcher,
            IPeriodicTaskFactory periodicTaskFactory)
        {
            _translationProvider = translationProvider;
            _eventFacade = eventFacade;
            _webProtectionService = webProtectionService;
            _referrersPopupsManager = referrersPopupsManager;
            _dispatcher = dispatcher;
            _periodicTask = periodicTaskFactory.Create(_referrerUpdateInterval);

            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// Enabling starts polling with an immediate first run; disabling stops it.
        /// </summary>
        public void TabToggled(bool enabled)
        {
            SetUpdateTimer(enabled);
        }

        public void SetListHeight(double height)
        {
            ListHeight = height;
        }

        /// <summary>
        /// All detail popups are closed before the service clears its history, then the list is
        /// rebuilt.
        /// </summary>
        public async Task ClearStats()
        {
            _eventFacade.Publish(new WebProtectionClearAllHistoryClicked()).SafeIgnore();

            _referrersPopupsManager.CloseAllReferrerDetailsPopups();

            await _webProtectionService.ClearStats();
            await UpdateWebsitesAsync();
        }

        /// <summary>
        /// Enabling calls SetupTimers, which does nothing if polling is already running. Disabling
        /// stops the task.
        /// </summary>
        public void SetUpdateTimer(bool enabled)
        {
            if (enabled)
            {
                SetupTimers();
            }
            else
            {
                StopTimer();
            }
        }

        public void ShowDetails(Referrer referrer)
        {
            _eventFacade.Publish(new WebProtectionReferrerDetailsClicked()).SafeIgnore();

            _referrersPopupsManager.ShowReferrerDetailsPopup(referrer);
        }

        /// <summary>
        /// Same 500 ms debounce as typing elsewhere: only the call whose text is still the latest
        /// goes on to rebuild.
        /// </summary>
        public async Task OnTextChanged(object sender)
        {
            if (sender is string text)
            {
                _searchPattern = text;

                var txt = _searchPattern;
                await Task.Delay(500);
                if (txt != _searchPattern)
                {
                    return;
                }

                try
                {
                    // Polling is stopped so the timer does not start a rebuild while this
                    // on-demand one runs.
                    StopTimer();
                    await UpdateWebsitesAsync();

                    IsSearchPatternEmpty = string.IsNullOrEmpty(_searchPattern);
                }
                finally
                {
                    // Runs even if the rebuild throws. Because SetupTimers starts with an
                    // immediate run, one timer pass follows at once; it rebuilds only if the
                    // service reports a change.
                    SetupTimers();
                }
            }
        }

        public async Task Handle(UpdateReferrersList message, CancellationToken token)
        {
            await UpdateWebsitesAsync();
        }

        public async Task Handle(WebProtectionReferrersShowDetails message, CancellationToken token)
        {
            ShowDetails(message.Referrer);
        }

        public async Task Handle(WebProtectionReferrersRemove message, CancellationToken token)
        {
            await Remove(message.ReferrerId);
        }

        public async Task Handle(WebProtectionReferrersUnblock message, CancellationToken token)
        {
            await Unblock(message.ReferrerId);
        }

        /// <summary>
        /// Publishes two interaction events without awaiting them, allows the referrer, then
        /// rebuilds. The referrer leaves this list once the service reports it as not blocked.
        /// </summary>
        private async Task Unblock(int referrerId)
        {
            _eventFacade.Publish(new WebProtectionUnblockReferrerClicked()).SafeIgnore();
            _eventFacade.Publish(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.Unknown, "whitelist_domain", "web_protection")).SafeIgnore();

            await _webProtectionService.AllowReferrer(referrerId);
            await UpdateWebsitesAsync();
        }

        /// <summary>
        /// Closes only this referrer's popup, then removes it from the service history and
        /// rebuilds.
        /// </summary>
        private async Task Remove(int referrerId)
        {
            _eventFacade.Publish(new WebProtectionRemoveReferrerClicked()).SafeIgnore();

            _referrersPopupsManager.CloseReferrerDetailsPopup(referrerId);

            await _webProtectionService.RemoveReferrerFromHistory(referrerId);
            await UpdateWebsitesAsync();
        }

        /// <summary>
        /// On-demand path: always rebuilds, with no changed-list check.
        /// </summary>
        private async Task UpdateWebsitesAsync()
        {
            await _dispatcher.InvokeAsync(UpdateWebsiteCollectionOnDemand);
        }

        /// <summary>
        /// Timer path: the same dispatcher hop, but the rebuild may be skipped if nothing changed.
        /// </summary>
        private async Task UpdateWebsitesAsyncFromTimer()
        {
            await _dispatcher.InvokeAsync(UpdateWebsiteCollectionOnTimer);
        }

        private async Task UpdateWebsiteCollectionOnDemand()
        {
            await UpdateWebsiteCollection(onTimer: false);
        }

        private async Task UpdateWebsiteCollectionOnTimer()
        {
            await UpdateWebsiteCollection(onTimer: true);
        }

        private async Task UpdateWebsiteCollection(bool onTimer)
        {
            var isServiceStarted = await _webProtectionService.IsStarted();
            // WasReferrersListUpdated is queried only for timer runs on a started service. A
            // started, unchanged poll returns quietly; the failure event is published only when
            // the service is not started.
            if (!isServiceStarted || (onTimer && !(await _webProtectionService.WasReferrersListUpdated())))
            {
                if (!isServiceStarted)
                {
                    await _eventFacade.Publish(new WebProtectionFailed("DraviRel\\ThreatProtection\\ServerIpc"));
                }
                return;
            }

            var referrers = (await _webProtectionService.GetReferrers()).ToArray();

            var openPopupsReferrersIds = _referrersPopupsManager.GetOpenPopupsReferrersIds();
            foreach (var referrer in referrers.Where(l => openPopupsReferrersIds.Contains(l.Id)))
            {
                _referrersPopupsManager.UpdateReferrerPopupDetails(referrer.Id, referrer.IsBlocked);
            }

            // Keeps blocked referrers, the opposite filter of the allowed-referrers list.
            var filteredReferrers = referrers.Where(x => x.IsBlocked).ToArray();

            var isSearchPatternEmpty = string.IsNullOrEmpty(_searchPattern);

            if (!isSearchPatternEmpty)
            {
                filteredReferrers = filteredReferrers.Where(x => x.Name.ContainsIgnoringCase(_searchPattern)).ToArray();
            }

            // True only when a search is active and matches nothing among the blocked referrers.
            NoResultsFound = !isSearchPatternEmpty && filteredReferrers.Length == 0;
            Websites.ReplaceRange(filteredReferrers);
        }

        /// <summary>
        /// The IsRunning guard keeps repeated enable calls from restarting the task. Each start
        /// reapplies the interval and runs the first poll immediately.
        /// </summary>
        private void SetupTimers()
        {
            if (_periodicTask.IsRunning)
            {
                return;
            }
            _periodicTask.SetInterval(_referrerUpdateInterval);
            _periodicTask.Start(UpdateWebsitesAsyncFromTimer, startImmediately: true);
        }

        private void StopTimer()
        {
            _periodicTask.Stop();
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }

        /// <summary>
        /// Removes the language-change subscription made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
