/*
 * Handles the UI events that request the dark web monitor popups for adding an email and for
 * verifying an email. Each handler builds a new view model with its own typed logger and the
 * shared services. The verify popup also gets the subscription carried by the event. Both popups
 * go through one path that closes any open popups before showing the new one modally.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.DarkWebMonitor.Messages;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Popups;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.DarkWebMonitor;

public class DarkWebMonitorPopupHandler : IUiEventHandler<ShowAddEmailPopup>, IUiEventHandler<ShowVerifyEmailPopup>
{
    private IDarkWebMonitorManager _darkWebMonitorManager;
    private ILoggerFactory _loggerFactory;
    private IEventFacade _eventFacade;
    private IDialogService _dialogService;

    public DarkWebMonitorPopupHandler(IDarkWebMonitorManager darkWebMonitorManager, 
        ILoggerFactory loggerFactory, 
        IEventFacade eventFacade, 
        IDialogService dialogService)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
        _loggerFactory = loggerFactory;
        _eventFacade = eventFacade;
        _dialogService = dialogService;
    }

    public async Task Handle(ShowAddEmailPopup message, CancellationToken ct)
    {
        // A fresh view model is created on every request, so nothing entered in an earlier popup
        // carries over.
        await ShowDarkWebMonitorPopup(new AddEmailViewModel(_darkWebMonitorManager, _loggerFactory.CreateLogger<AddEmailViewModel>(), _eventFacade));
    }

    public async Task Handle(ShowVerifyEmailPopup notification, CancellationToken cancellationToken)
    {
        await ShowDarkWebMonitorPopup(new VerifyEmailViewModel(_darkWebMonitorManager,
            _loggerFactory.CreateLogger<VerifyEmailViewModel>(),
            _dialogService,
            _eventFacade,
            notification.Subscription));
    }

    /// <summary>
    /// Closing first and awaiting it keeps the new modal from stacking on top of an existing popup.
    /// This method is public and accepts any Screen, not only these two view models.
    /// </summary>
    public async Task ShowDarkWebMonitorPopup(Screen popupToShow)
    {
        await _dialogService.CloseAllPopups();
        await _dialogService.ShowModal(popupToShow);
    }
}
