/*
 * Tab view model that lists the websites seen by URL protection, lets the user block, allow,
 * remove or inspect each one, and shows a caution bar when any web threat category is off. Every
 * change goes through the URL protection service and then reloads the list with
 * UpdateWebsitesAsync, which applies the current search filter. A dispatcher timer repeats that
 * reload every five seconds while updates are enabled. Detail popups are tracked by referrer Id so
 * each referrer has at most one open popup, and the entry is dropped when a WebPopupCloseMessage
 * arrives. Search input is debounced before the list is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.ReferrerDetails;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Vpn;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.ReferrerDetails;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.ActivityList;

public class WebActivityViewModel : Screen, ITabItem,
    IHandle<UpdateReferrersListMessage>,
    IHandle<ActiveProtectionsListChangedMessage>,
    IHandle<WebPopupCloseMessage>
{
    /// <summary>
    /// The text is translated on every read and the setter discards values; the language-change
    /// callback in the constructor raises the change notice so bindings read it again.
    /// </summary>
    public string Name { get => TranslationKeys.ThreatProtectionTabWebActivityText.GetValue(); set { } }
    public bool ShowIcon { get; set; }
    public IconTypes IconType { get; set; }

    public bool ShowCautionBar
    {
        get => _showCautionBar;
        set => Set(ref _showCautionBar, value);
    }

    public bool IsSearchPatternEmpty
    {
        get => _isSearchPatternEmpty;
        private set => Set(ref _isSearchPatternEmpty, value);
    }

    public IObservableCollection<Referrer> Websites { get; } = new BindableCollection<Referrer>();

    public ObservableCollection<ThreatCategory> ThreatCategories
    {
        get => _threatCategories;
        set => Set(ref _threatCategories, value);
    }

    public bool IsExpanded
    {
        get => _isExpanded;
        set => Set(ref _isExpanded, value);
    }

    /// <summary>
    /// Referrer Id to its open details popup; entries are added in ShowDetails and removed only
    /// when the popup's close message arrives.
    /// </summary>
    private readonly Dictionary<int, ReferrersDetailsViewModel> _openedWebDetailsPopups = [];
    private ObservableCollection<ThreatCategory> _threatCategories = [];
    private bool _isExpanded = true;
    private readonly IEventFacade _eventFacade;
    private readonly IUrlProtectionService _urlProtectionService;
    private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
    private readonly IThreatProtectionCategoriesManager _threatProtectionCategoriesManager;
    private readonly ITranslationProvider _translationProvider;
    private bool _showCautionBar;
    /// <summary>
    /// Null until the first text change, which means no filtering.
    /// </summary>
    private string _searchPattern;
    private bool _isSearchPatternEmpty = true;
    /// <summary>
    /// Present only while periodic updates are enabled; disabling sets it to null so a later enable
    /// builds a new timer.
    /// </summary>
    private DispatcherTimer _uiRefreshTimer;

    public WebActivityViewModel(IEventFacade eventFacade, IUrlProtectionService urlProtectionService, IThreatProtectionCategoriesManager threatProtectionCategoriesManager, IThreatProtectionDemandResolver threatProtectionDemandResolver, ITranslationProvider translationProvider)
    {
        _eventFacade = eventFacade;
        _urlProtectionService = urlProtectionService;
        _threatProtectionCategoriesManager = threatProtectionCategoriesManager;
        _threatProtectionDemandResolver = threatProtectionDemandResolver;
        _translationProvider = translationProvider;
        // Subscribing in the constructor lets the view model handle messages from creation onward,
        // not only while the tab is active.
        _eventFacade.Subscribe(this);
        _translationProvider.ExecuteOnLanguageChanged(() =>
        {
            NotifyOfPropertyChange(nameof(Name));
        });
    }

    public async Task ClearHistory()
    {
        // The list is emptied at once, before the service call, so the view clears without waiting
        // for the history to be wiped and reloaded.
        _openedWebDetailsPopups.ForEach(x => x.Value.Close());
        Websites.Clear();
        await _urlProtectionService.ClearHistory();
        await UpdateWebsitesAsync();
    }

    public async Task ClearStats()
    {
        // Unlike ClearHistory, the current rows stay on screen until the reload replaces them.
        _openedWebDetailsPopups.ForEach(x => x.Value.Close());
        await _urlProtectionService.ClearStats();
        await UpdateWebsitesAsync();
    }

    public async Task SetUpdateTimer(bool enabled)
    {
        if (enabled)
        {
            // Builds the timer only if none exists, then reloads the categories so the caution bar
            // is current.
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
        await _urlProtectionService.BlockReferrer(website);
        await UpdateWebsitesAsync();
    }

    public void ShowSettings()
    {
        _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionSettingsModalMessage(), nameof(ShowSettings));
    }

    public async Task Unblock(Referrer website)
    {
        await _urlProtectionService.AllowReferrer(website);
        await UpdateWebsitesAsync();
    }

    public async Task Remove(Referrer websiteInfo)
    {
        // Closes an open popup for this referrer; its dictionary entry is left for the close
        // message to remove.
        if (_openedWebDetailsPopups.ContainsKey(websiteInfo.Id))
        {
            _openedWebDetailsPopups[websiteInfo.Id].Close();
        }
        await _urlProtectionService.RemoveReferrerFromHistory(websiteInfo);
        await UpdateWebsitesAsync();
    }

    public async Task ShowDetails(Referrer referrer)
    {
        // A second click on the same referrer focuses the existing popup instead of opening
        // another.
        if (_openedWebDetailsPopups.ContainsKey(referrer.Id))
        {
            _openedWebDetailsPopups[referrer.Id].Focus();
            return;
        }

        var modal = new ReferrersDetailsViewModel(_eventFacade, _urlProtectionService, _translationProvider);

        modal.InitWithReferer(referrer);
        // The popup is registered before the show message is published, so a repeat click arriving
        // before it appears still finds it. Neither publish is awaited.
        _openedWebDetailsPopups.Add(referrer.Id, modal);
        _ = _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(modal)).SafeIgnore();
        _ = _eventFacade.Publish<ThreatProtectionReferrerDetailsClicked>(new ThreatProtectionReferrerDetailsClicked("529xkg365")).SafeIgnore();
    }

    public void ToggleExpanded()
    {
        IsExpanded = !IsExpanded;
    }

    public async Task TurnUrlProtectionsOn()
    {
        var threatCategories = await _threatProtectionCategoriesManager.GetThreatCategoriesAsync();
        // Only web categories that are currently disabled are considered.
        var categories = threatCategories.Where(l => l.CategoryArea == BlockableCategoryArea.Web && !l.Enabled).ToArray();

        // If every web category is already on, no confirmation is asked and the loop below has
        // nothing to do. Example: three web categories with one off and demands not accepted, so
        // the method returns and nothing changes.
        var needsConfirmation = categories.Any();
        if (needsConfirmation)
        {
            needsConfirmation = !await _threatProtectionDemandResolver.UserAcceptedAllDemands();
        }

        if (needsConfirmation)
        {
            return;
        }

        foreach (var category in categories)
        {
            // Each category is switched on without awaiting, so the method can return before the
            // changes finish.
            _threatProtectionCategoriesManager.SetAllowedCategory(category.Id, true).SafeIgnore();
        }
    }

    public async Task HandleAsync(UpdateReferrersListMessage message, CancellationToken token)
    {
        await UpdateWebsitesAsync();
    }

    public async Task HandleAsync(ActiveProtectionsListChangedMessage message, CancellationToken token)
    {
        // Records whether the caution bar was showing before the refresh; if it was and the
        // refresh hides it, the panel is expanded.
        var allProtectionsWereRunning = ShowCautionBar;
        await RefreshThreatCategories();
        if (allProtectionsWereRunning && !ShowCautionBar)
        {
            IsExpanded = true;
        }
    }

    private async Task UpdateWebsitesAsync()
    {
        // When the service is not running, a failure event is published and the current list is
        // left as it is.
        if (!await _urlProtectionService.IsStarted())
        {
            await _eventFacade.Publish(new WebProtectionFailed(IpcServerNames.LorbeRelTPAppGrpcUniqueChannel));
            return;
        }
        var websitesOnDisplay = (await _urlProtectionService.GetReferrers())?.ToArray();

        if (!string.IsNullOrEmpty(_searchPattern))
        {
            // Case-insensitive substring match on the referrer name; a null or empty pattern keeps
            // every referrer.
            websitesOnDisplay = websitesOnDisplay?.Where(x => x.Name.ContainsIgnoringCase(_searchPattern)).ToArray();
        }

        // A null result from the service leaves the displayed list unchanged instead of clearing
        // it.
        if (websitesOnDisplay == null)
        {
            return;
        }
        Websites.Clear();
        Websites.AddRange(websitesOnDisplay);
        Websites.Refresh();

        // Open popups are told the referrer's current allowed state, but only for referrers that
        // pass the filter; popups for filtered-out referrers get no update.
        foreach (var website in Websites.Where(l => _openedWebDetailsPopups.ContainsKey(l.Id)))
        {
            _ = _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionReferrerFilterStateChangedFromMainList { Id = website.Id, Allowed = !website.IsBlocked }).SafeIgnore();
        }
    }

    private async Task SetupTimers()
    {
        if (_uiRefreshTimer == null)
        {
            // Runs on the dispatcher, so ticks and their reloads happen on the UI thread.
            _uiRefreshTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(5),
            };
            _uiRefreshTimer.Tick += async (sender, args) =>
            {
                await UpdateWebsitesAsync();
            };
            _uiRefreshTimer.Start();
            // Loads at once instead of waiting five seconds for the first tick; when a timer
            // already exists, no immediate load happens.
            await UpdateWebsitesAsync();
        }
    }

    private async Task RefreshThreatCategories()
    {
        var threatCategories = (await _threatProtectionCategoriesManager.GetThreatCategoriesAsync()).Where(l =>
            l.CategoryArea == BlockableCategoryArea.Web);

        // Refills the same collection instance rather than replacing it, so bindings keep their
        // reference.
        ThreatCategories.Clear();
        ThreatCategories.AddRange(threatCategories);

        // True when any web category is disabled; an empty set counts as all enabled, which hides
        // the bar.
        ShowCautionBar = !ThreatCategories.All(l => l.Enabled);
    }

    public async Task HandleAsync(WebPopupCloseMessage message, CancellationToken cancellationToken)
    {
        if (_openedWebDetailsPopups.ContainsKey(message.Id))
        {
            // Removing the entry lets the next ShowDetails for this Id build a new popup.
            _openedWebDetailsPopups.Remove(message.Id);
        }
        await Task.CompletedTask;
    }

    public async Task OnTextChanged(object sender)
    {
        // Input that is not a string is ignored.
        if (sender is string txt)
        {
            // Stored at once, so a timer tick during the wait already filters with the new text.
            _searchPattern = txt;
            var oldPattern = _searchPattern;
            await Task.Delay(500);
            // Debounce: only the call whose text is still current after 500 ms reloads. Example:
            // "ab" at 0 ms and "abc" at 200 ms; at 500 ms the first call sees "abc" and skips, and
            // at 700 ms the second call reloads.
            if (oldPattern == _searchPattern)
            {
                try
                {
                    // The timer is paused so no tick reloads during this reload, and the finally
                    // block restarts it even if the reload throws.
                    _uiRefreshTimer?.Stop();
                    await UpdateWebsitesAsync();
                    IsSearchPatternEmpty = string.IsNullOrEmpty(_searchPattern);
                }
                finally
                {
                    _uiRefreshTimer?.Start();
                }
            }
        }
    }
}
