/*
 * Opens Meshnet popups in response to event messages: for invite and accept-invite requests it
 * builds a new container view model and publishes a ShowPopupWindowMessage on the UI thread. It
 * also opens a debug dialog filled with stats fetched over gRPC. The last view model of each modal
 * kind is kept so that repeated requests can be handled. A second invite request is ignored while
 * the first modal is active, whereas an accept-invite request closes an active modal and replaces
 * it. The injected services are passed straight through to the view models it creates.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Application.Core.ViewModels.Meshnet.Popups;
using LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetPopupHandler : IMeshnetPopupHandler, IHandle<ShowMeshnetInviteModalMessage>, IHandle<ShowMeshnetAcceptInviteModalMessage>
    {
        private readonly IWindowManager _windowManager;
        private readonly IMeshnetService _meshnetService;
        private readonly IMeshnetServiceInvites _meshnetServiceInvites;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetGetDebugStatsGrpc _meshnetGetDebugStatsGrpc;
        /// <summary>
        /// Last accept-invite modal created here; consulted only to see whether it is still active
        /// when the next request arrives.
        /// </summary>
        private MeshnetAcceptInviteModalContainerViewModel _acceptInviteModal;
        /// <summary>
        /// Last invite modal created here; null until the first invite request.
        /// </summary>
        private MeshnetInviteModalContainerViewModel _meshnetInviteModalViewModel;
        private readonly IThemeManager _themeManager;
        private readonly ISharedFeatureConfig _sharedFeatureConfig;

        public MeshnetPopupHandler(IWindowManager windowManager,
                                   IMeshnetService meshnetService,
                                   IMeshnetServiceInvites meshnetServiceInvites,
                                   IEventFacade eventFacade,
                                   IMeshnetGetDebugStatsGrpc meshnetGetDebugStatsGrpc,
                                   IThemeManager themeManager,
                                   ISharedFeatureConfig sharedFeatureConfig)
        {
            _windowManager = windowManager;
            _meshnetService = meshnetService;
            _meshnetServiceInvites = meshnetServiceInvites;
            _eventFacade = eventFacade;
            _meshnetGetDebugStatsGrpc = meshnetGetDebugStatsGrpc;
            _themeManager = themeManager;
            _sharedFeatureConfig = sharedFeatureConfig;
        }

        public Task HandleAsync(ShowMeshnetInviteModalMessage inviteMessage, CancellationToken cancellationToken)
        {
            // When an invite modal is still active, the request is dropped instead of opening a
            // duplicate window.
            if (_meshnetInviteModalViewModel != null && _meshnetInviteModalViewModel.IsActive)
            {
                return Task.CompletedTask;
            }

            // A fresh view model is built for every request that gets past the check, rather than
            // reusing an inactive one.
            _meshnetInviteModalViewModel =
                new MeshnetInviteModalContainerViewModel(_meshnetServiceInvites, _eventFacade, _themeManager, _sharedFeatureConfig);
            return _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_meshnetInviteModalViewModel)).SafeDiscard();
        }

        public async Task HandleAsync(ShowMeshnetAcceptInviteModalMessage acceptInviteMessage, CancellationToken cancellationToken)
        {
            // Unlike the invite modal, an open accept-invite modal is closed and replaced, because
            // each message carries its own email and invite token.
            if (_acceptInviteModal != null && _acceptInviteModal.IsActive)
            {
                await _acceptInviteModal.TryCloseAsync();
            }

            // The email and invite token from the message go into the new view model, so the popup
            // shows the latest invite.
            _acceptInviteModal = new MeshnetAcceptInviteModalContainerViewModel(_meshnetService,
                _meshnetServiceInvites, _eventFacade, acceptInviteMessage.Email, acceptInviteMessage.InviteToken, _themeManager, _sharedFeatureConfig);
            // The publish is not awaited, so this handler can finish before the popup is shown.
            _eventFacade.PublishOnUIThreadAsync(new ShowPopupWindowMessage(_acceptInviteModal)).SafeIgnore();
        }

        /// <summary>
        /// The stats are fetched fully before the dialog is built, so the dialog opens only after
        /// the gRPC call returns.
        /// </summary>
        public async Task LaunchDebug()
        {
            var stats = await _meshnetGetDebugStatsGrpc.ServiceValues();

            await _windowManager.ShowDialogAsync(new MeshnetDebugViewModel(stats));
        }
    }
}
