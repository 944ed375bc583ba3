/*
 * Shows the list of blockable web threat categories and lets the user switch each one on or off. A
 * toggle publishes a user-journey event chosen from the category and its Enabled value, sends that
 * state to the web protection manager, then reloads the whole list from the manager. A
 * WebProtectionSettingsChanged message triggers the same reload. The constructor registers a
 * language-change handler that rewrites each category's title and description and swaps in a new
 * collection; Dispose removes that handler again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ThreatProtection;
using Caliburn.Micro;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection.WebProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;

public class ThreatProtectionWebScreenSettingsViewModel : Screen, IUiEventHandler<WebProtectionSettingsChanged>
{
    private readonly IWebProtectionManager _webProtectionManager;
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;

    /// <summary>
    /// The bound list is cleared and refilled in place by reloads, but replaced by a new instance
    /// on language change, so both paths update the view.
    /// </summary>
    public BindableCollection<ThreatCategory> ThreatCategories
    {
        get => _threatCategories;
        set
        {
            // The check compares the two collection instances, so assigning a new collection
            // always raises a change notification, even when its contents are equal.
            if (Equals(_threatCategories, value))
                return;

            _threatCategories = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Starts as an empty collection so that Clear and AddRange in SetupAllowedCategoriesAsync
    /// never run on a null collection.
    /// </summary>
    private BindableCollection<ThreatCategory> _threatCategories = new();

    public ThreatProtectionWebScreenSettingsViewModel(IWebProtectionManager webProtectionManager, IEventFacade eventFacade, 
        ITranslationProvider translationProvider)
    {
        _eventFacade = eventFacade;
        _webProtectionManager = webProtectionManager;
        _translationProvider = translationProvider;

        // The handler stays registered until Dispose calls StopExecutingOnLanguageChanged.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public void Close()
    {
        _ = TryCloseAsync();
    }

    /// <summary>
    /// Reloads from the manager for every settings change, including changes this screen made
    /// itself through ChangeStatus.
    /// </summary>
    public async Task Handle(WebProtectionSettingsChanged message, CancellationToken cancellationToken)
    {
        await SetupAllowedCategoriesAsync();
    }

    /// <summary>
    /// category.Enabled is read as the new state both for the journey event and for ToggleCategory;
    /// the reload afterwards replaces the list with the manager's current data.
    /// </summary>
    public async Task ChangeStatus(ThreatCategory category)
    {
        FireUserJourneyEvent(category);
        
        await _webProtectionManager.ToggleCategory(category.Id, category.Enabled); 
        await SetupAllowedCategoriesAsync();
    }

    private void FireUserJourneyEvent(ThreatCategory category)
    {
        // Each of the five known categories maps to an on or off event by Enabled; any other
        // category gives null, and no event is published.
        IUserJourneyEvent userJourneyEvent = category.Category switch
        {
            BlockableCategory.Ads => category.Enabled
                ? new WebProtectionAdBlockerToggledOn()
                : new WebProtectionAdBlockerToggledOff(),

            BlockableCategory.Trackers => category.Enabled
                ? new WebProtectionTrackerBlockerToggledOn()
                : new WebProtectionTrackerBlockerToggledOff(),
            
            BlockableCategory.Malware => category.Enabled
                ? new WebProtectionMalwareBlockerToggledOn()
                : new WebProtectionMalwareBlockerToggledOff(),

            BlockableCategory.UrlTrimmer => category.Enabled
                ? new WebProtectionUrlTrimmerToggledOn()
                : new WebProtectionUrlTrimmerToggledOff(),

            BlockableCategory.CookieConsentHider => category.Enabled
                ? new WebProtectionCookieConsentHiderToggledOn()
                : new WebProtectionCookieConsentHiderToggledOff(),

            _ => null
        };
        
        if (userJourneyEvent is not null)
            _ = _eventFacade.Publish(userJourneyEvent).SafeIgnore();
    }

    public async Task SetupAllowedCategoriesAsync()
    {
        // The await comes before Clear, so the bound list stays filled while the manager is
        // queried and is emptied only when the new data is ready.
        var threatCategories = await _webProtectionManager.GetCategories();
        ThreatCategories.Clear();
        ThreatCategories.AddRange(threatCategories);
    }

    private void HandleLanguageChanged(object sender, EventArgs args)
    {
        // Works on a copy of the items, updates their texts in place, then assigns a new
        // collection so the setter raises a change notification for the whole list.
        List<ThreatCategory> categories = new(ThreatCategories);

        foreach (var category in categories)
        {
            category.Title = category.Category.GetTranslation(ProtocolTranslationKeyType.Title);
            category.Description = category.Category.GetTranslation(ProtocolTranslationKeyType.Description);
        }

        ThreatCategories = new BindableCollection<ThreatCategory>(categories);
    }

    /// <summary>
    /// Unregisters the language-change handler that the constructor added.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
