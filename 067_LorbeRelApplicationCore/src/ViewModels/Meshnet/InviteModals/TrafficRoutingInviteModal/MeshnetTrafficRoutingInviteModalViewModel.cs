/*
 * Handles the invite action in the traffic-routing invite modal. It picks which meshnet invite
 * flow to request from the meshnet-enabled flag in the app settings, then asks for the meshnet
 * main window and closes this modal. All three requests go out as messages published on the UI
 * thread.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.TrafficRoutingInviteModal
{
    public class MeshnetTrafficRoutingInviteModalViewModel: Screen
    {
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;

        public MeshnetTrafficRoutingInviteModalViewModel(
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager)
        {
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
        }

        public async Task InviteNewDevice()
        {
            if (_appSettingsManager.Get().IsMeshnetEnabled)
            {
                await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetInviteModalMessage());
            }
            else
            {
                await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetInviteWindowAfterEnablingMeshnet());
            }

            // Published after either invite message and awaited before closing, so the modal
            // closes only after every message has been handed off.
            await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetMainWindowConductorMessage());
            await TryCloseAsync();
        }
    }
}
