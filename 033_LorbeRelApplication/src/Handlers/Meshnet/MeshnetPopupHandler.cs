using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Application.ViewModels.Meshnet.LinkDevices;
using LorbeRel.Application.ViewModels.Meshnet.Messages;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.Handlers.Meshnet;

/// <summary>
/// Opens the Meshnet invite dialogs as modals: the invite-a-device dialog for ShowMeshnetInviteModal,
/// the accept dialog of one received invite for ShowMeshnetAcceptInviteModal and the linking
/// learn-more dialog for ShowMeshnetInviteLearnMoreModal, and
/// the details of one device for ShowMeshnetDeviceDetails and the linked-devices page for
/// ShowMeshnetLinkDeviceWindow. The older screens' messages (ShowMeshnetInviteModalMessage,
/// ShowMeshnetAcceptInviteModalMessage, and ShowPopupWindowMessage with the Meshnet onboarding)
/// reach it on the event aggregator. The modal is not awaited, so the publisher
/// goes on while the dialog is open.
/// </summary>
public class MeshnetPopupHandler : IUiEventHandler<ShowMeshnetInviteModal>, IUiEventHandler<ShowMeshnetAcceptInviteModal>,
    IUiEventHandler<ShowMeshnetInviteLearnMoreModal>, IUiEventHandler<ShowMeshnetDeviceDetails>, IUiEventHandler<ShowMeshnetLinkDeviceWindow>,
    LorbeRel.Core.Interfaces.Meshnet.IMeshnetPopupHandler, Caliburn.Micro.IHandle<ShowMeshnetInviteModalMessage>,
    Caliburn.Micro.IHandle<ShowMeshnetAcceptInviteModalMessage>, Caliburn.Micro.IHandle<LorbeRel.Application.Core.Messages.Popups.ShowPopupWindowMessage>
{
    private readonly ILifetimeScope _scope;
    private readonly IDialogService _dialogService;
    private readonly ILogger<MeshnetPopupHandler> _logger;
    private MeshnetInviteDeviceModalViewModel _inviteModal;
    private MeshnetAcceptInviteModalViewModel _acceptInviteModal;

    public MeshnetPopupHandler(ILifetimeScope scope, IDialogService dialogService, ILogger<MeshnetPopupHandler> logger)
    {
        _scope = scope;
        _dialogService = dialogService;
        _logger = logger;
    }

    /// <summary>
    /// If the invite dialog is already open, the request is ignored rather than opening a second one.
    /// </summary>
    public Task Handle(ShowMeshnetInviteModal message, CancellationToken cancellationToken)
    {
        if (_inviteModal is { IsActive: true })
        {
            return Task.CompletedTask;
        }

        _inviteModal = _scope.Resolve<MeshnetInviteDeviceModalViewModel>();
        _dialogService.ShowModal(_inviteModal).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    /// <summary>
    /// An open accept dialog is closed and replaced, so the newest invite's email and token are shown.
    /// </summary>
    public async Task Handle(ShowMeshnetAcceptInviteModal message, CancellationToken cancellationToken)
    {
        if (_acceptInviteModal is { IsActive: true })
        {
            await _acceptInviteModal.TryCloseAsync();
        }

        _acceptInviteModal = _scope.Resolve<MeshnetAcceptInviteModalViewModel>(
            new NamedParameter("email", message.Email),
            new NamedParameter("inviteToken", message.InviteToken));
        _dialogService.ShowModal(_acceptInviteModal).SafeIgnore(_logger);
    }

    public Task HandleAsync(ShowMeshnetInviteModalMessage inviteMessage, CancellationToken cancellationToken)
        => Handle(new ShowMeshnetInviteModal(), cancellationToken);

    public Task HandleAsync(ShowMeshnetAcceptInviteModalMessage acceptInviteMessage, CancellationToken cancellationToken)
        => Handle(new ShowMeshnetAcceptInviteModal(acceptInviteMessage.Email, acceptInviteMessage.InviteToken), cancellationToken);

    public Task HandleAsync(LorbeRel.Application.Core.Messages.Popups.ShowPopupWindowMessage message, CancellationToken cancellationToken)
    {
        _dialogService.ShowModal(message.PopupWindow).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Fetches the Meshnet debug stats first; the dialog opens only after the stats call returns.
    /// </summary>
    public async Task LaunchDebug()
    {
        var stats = await _scope.Resolve<LorbeRel.Core.Interfaces.Meshnet.IMeshnetGetDebugStatsGrpc>().ServiceValues();
        await _dialogService.ShowModal(new LorbeRel.Application.Core.ViewModels.Meshnet.Popups.MeshnetDebugViewModel(stats));
    }

    public Task Handle(ShowMeshnetInviteLearnMoreModal message, CancellationToken cancellationToken)
    {
        _dialogService.ShowModal(_scope.Resolve<MeshnetLearnMoreModalViewModel>()).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public Task Handle(ShowMeshnetDeviceDetails message, CancellationToken cancellationToken)
    {
        var details = _scope.Resolve<MeshnetDeviceDetailsViewModel>();
        details.SetDevice(message.Device);
        _dialogService.ShowModal(details).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public Task Handle(ShowMeshnetLinkDeviceWindow message, CancellationToken cancellationToken)
    {
        _dialogService.ShowModal(_scope.Resolve<MeshnetLinkedDevicesMainViewModel>()).SafeIgnore(_logger);
        return Task.CompletedTask;
    }
}
