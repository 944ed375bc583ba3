/*
 * Keeps the Websites tab list of referrers that are not blocked, narrowed by a search text, and
 * lets the user block one or all of them. The list is rebuilt when the tab is enabled, when search
 * typing settles, when an UpdateReferrersList message arrives, and after a block. Each rebuild
 * checks that the web protection service is started, fetches every referrer, pushes the blocked
 * state to any open detail popups, then refills Websites. The constructor subscribes to language
 * changes so the tab title is re-read, and Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.ReferrersActions;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.CrashReporting;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Tab;
using MediatR;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web
{
    public class ThreatProtectionWebAllowedReferrersViewModel : Screen, ITabItem, IDisposable,
        IUiEventHandler<UpdateReferrersList>,
        IUiEventHandler<WebProtectionReferrersShowDetails>,
        IUiEventHandler<WebProtectionReferrersBlock>
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IEventFacade _eventFacade;
        private readonly IWebProtectionService _webProtectionService;
        private readonly IThreatProtectionReferrersPopupsManager _referrersPopupsManager;

        /// <summary>
        /// Last raw search text; null until the first text change. Each rebuild reads it, and the
        /// debounce in OnTextChanged compares against it.
        /// </summary>
        private string _searchPattern;

        #region Properties
        /// <summary>
        /// The getter reads the translation on every call, so raising a change notification for
        /// Name is enough for the title to show the new language.
        /// </summary>
        public string Name
        {
            get => TranslationKeys.TrWebsites.GetValue();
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

        /// <summary>
        /// Starts as true because no search text has been entered yet.
        /// </summary>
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

        /// <summary>
        /// Set to true only when a search is active and nothing matches; an empty list with no
        /// search leaves it false.
        /// </summary>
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
        /// Emptied and refilled in full on every rebuild rather than updated item by item.
        /// </summary>
        public IObservableCollection<Referrer> Websites { get; } = new BindableCollection<Referrer>();
        #endregion

        public ThreatProtectionWebAllowedReferrersViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            IWebProtectionService webProtectionService,
            IThreatProtectionReferrersPopupsManager referrersPopupsManager)
        {
            _translationProvider = translationProvider;
            _eventFacade = eventFacade;
            _webProtectionService = webProtectionService;
            _referrersPopupsManager = referrersPopupsManager;
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// Only enabling the tab triggers a rebuild; disabling it leaves the current list in place.
        /// </summary>
        public async void TabToggled(bool enabled)
        {
            if (enabled)
            {
                await UpdateWebsitesAsync();
            }
        }

        public void SetListHeight(double height)
        {
            ListHeight = height;
        }

        /// <summary>
        /// Debounce: each call stores its text, waits 500 ms and continues only if no newer text
        /// arrived. Typing "a" then "ab" quickly makes the "a" call wake, see "a" != "ab" and
        /// return, so only the "ab" call rebuilds.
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

                await UpdateWebsitesAsync();

                // Updated only after the rebuild finishes.
                IsSearchPatternEmpty = string.IsNullOrEmpty(_searchPattern);
            }
        }

        public async Task ResumeBlockingAll()
        {
            // The interaction event's task is not awaited, so the blocking below does not wait on
            // it.
            _eventFacade.Publish(new WebProtectionClearBlockedAttemptsClicked()).SafeIgnore();

            _referrersPopupsManager.CloseAllReferrerDetailsPopups();

            // ToArray takes a snapshot, so a rebuild that changes Websites during the awaits
            // cannot break this enumeration.
            foreach (var referrer in Websites.ToArray())
            {
                await _webProtectionService.BlockReferrer(referrer.Id);
            }

            // The list is emptied locally instead of reloaded, since every entry was just sent to
            // be blocked.
            Websites.Clear();
        }

        public void ShowDetails(Referrer referrer)
        {
            _referrersPopupsManager.ShowReferrerDetailsPopup(referrer);
        }

        public async Task Handle(UpdateReferrersList message, CancellationToken token)
        {
            await UpdateWebsitesAsync();
        }

        public async Task Handle(WebProtectionReferrersShowDetails message, CancellationToken token)
        {
            ShowDetails(message.Referrer);
        }

        public async Task Handle(WebProtectionReferrersBlock message, CancellationToken token)
        {
            await Block(message.ReferrerId);
        }

        /// <summary>
        /// Asks the service to block the referrer, then rebuilds. The rebuild also refreshes any
        /// open popup for that referrer.
        /// </summary>
        private async Task Block(int referrerId)
        {
            _eventFacade.Publish(new WebProtectionBlockReferrerClicked()).SafeIgnore();

            await _webProtectionService.BlockReferrer(referrerId);
            await UpdateWebsitesAsync();
        }

        private async Task UpdateWebsitesAsync()
        {
            var isServiceStarted = await _webProtectionService.IsStarted();
            if (!isServiceStarted)
            {
                // When the service is not started, only the failure event is published. Websites
                // and NoResultsFound keep their previous values.
                await _eventFacade.Publish(new WebProtectionFailed("DraviRel\\ThreatProtection\\ServerIpc"));
                return;
            }

            var referrers = (await _webProtectionService.GetReferrers()).ToArray();

            var openPopupsReferrersIds = _referrersPopupsManager.GetOpenPopupsReferrersIds();
            // Only referrers that currently have a details popup open get their blocked flag
            // pushed.
            foreach (var referrer in referrers.Where(l => openPopupsReferrersIds.Contains(l.Id)))
            {
                _referrersPopupsManager.UpdateReferrerPopupDetails(referrer.Id, referrer.IsBlocked);
            }

            var filteredReferrers = referrers.Where(x => !x.IsBlocked).ToArray();

            var isSearchPatternEmpty = string.IsNullOrEmpty(_searchPattern);

            if (!isSearchPatternEmpty)
            {
                // Case-insensitive substring match on the name, applied after the blocked filter.
                filteredReferrers = filteredReferrers.Where(x => x.Name.ContainsIgnoringCase(_searchPattern)).ToArray();
            }

            // For example, with search "xyz" and no matching names this is true; with an empty
            // search it is false even if the list is empty.
            NoResultsFound = !isSearchPatternEmpty && filteredReferrers.Length == 0;
            Websites.Clear();
            Websites.AddRange(filteredReferrers);
            Websites.Refresh();
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
