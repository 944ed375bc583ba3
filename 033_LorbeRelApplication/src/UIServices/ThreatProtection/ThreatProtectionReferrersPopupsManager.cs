/*
 * Keeps at most one referrer details popup per referrer id, and closes popups on request or when
 * web protection stops. Popups are registered in a dictionary by referrer id when shown. They are
 * removed only when a WebPopupClose event with that id arrives, so the close methods ask the view
 * model to close and leave removal to that event. A WebProtectionRunningStateChanged event with
 * state Disabled or Suspended closes every registered popup.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.ThreatProtection.ReferrerDetails;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionReferrersPopupsManager : IThreatProtectionReferrersPopupsManager, 
    IUiEventHandler<WebPopupClose>, 
    IUiEventHandler<WebProtectionRunningStateChanged>
{
    private readonly IEventFacade _eventFacade;
    private readonly IWebProtectionService _webProtectionService;
    private readonly IDialogService _dialogService;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Keyed by Referrer.Id. An entry exists from ShowReferrerDetailsPopup until the matching
    /// WebPopupClose event.
    /// </summary>
    private readonly Dictionary<int, ReferrersDetailsViewModel> _openedPopups = new();

    public ThreatProtectionReferrersPopupsManager(ITranslationProvider translationProvider, 
        IEventFacade eventFacade, 
        IWebProtectionService webProtectionService, 
        IDialogService dialogService)
    {
        _translationProvider = translationProvider;
        _eventFacade = eventFacade;
        _webProtectionService = webProtectionService;
        _dialogService = dialogService;
    }

    public void ShowReferrerDetailsPopup(Referrer referrer)
    {
        // The analytics event is published on every call, including calls that only focus an
        // existing popup.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.PopUp, "threat_protection_web_pop_up")).SafeIgnore();

        if (_openedPopups.ContainsKey(referrer.Id))
        {
            _openedPopups[referrer.Id].Focus();
            return;
        }

        var popup = new ReferrersDetailsViewModel(_eventFacade, _webProtectionService, _translationProvider);
        // Initialisation and showing are not awaited. The popup is registered right away, so a
        // repeat call for the same id focuses it instead of opening a second one.
        popup.InitWithReferer(referrer).SafeIgnore();
        _openedPopups.Add(referrer.Id, popup);
        
        _dialogService.ShowPopup(popup).SafeIgnore();
    }

    public void CloseReferrerDetailsPopup(int referrerId)
    {
        if (!_openedPopups.ContainsKey(referrerId))
        {
            return;
        }

        // Only asks the popup to close; its entry stays until WebPopupClose arrives.
        _openedPopups[referrerId].Close();
    }

    public void CloseAllReferrerDetailsPopups()
    {
        CloseAllOpenPopups();
    }

    public int[] GetOpenPopupsReferrersIds()
    {
        // Returns a copy of the keys. It can include popups already asked to close whose
        // WebPopupClose event has not yet arrived.
        return _openedPopups.Keys
            .ToArray();
    }

    public void UpdateReferrerPopupDetails(int id, bool isBlocked)
    {
        // The id must be registered, because the dictionary indexer throws KeyNotFoundException
        // otherwise.
        _openedPopups[id].UpdateState(isBlocked);
    }

    public async Task Handle(WebPopupClose message, CancellationToken cancellationToken)
    {
        // An unknown id is ignored.
        if (_openedPopups.ContainsKey(message.Id))
        {
            _openedPopups.Remove(message.Id);
        }

        await Task.CompletedTask;
    }

    public async Task Handle(WebProtectionRunningStateChanged message, CancellationToken token)
    {
        // Other states, including the pending ones, leave the popups open.
        if (message.State is ThreatProtectionFeatureState.Disabled or ThreatProtectionFeatureState.Suspended)
        {
            CloseAllOpenPopups();
        }
    }

    private void CloseAllOpenPopups()
    {
        // Calls Close on every registered popup without removing any entries; removal still waits
        // for each WebPopupClose.
        _openedPopups.ForEach(x =>
        {
            x.Value.Close();
        });
    }
}
