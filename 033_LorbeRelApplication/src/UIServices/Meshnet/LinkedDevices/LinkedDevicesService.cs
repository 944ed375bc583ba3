/*
 * Keeps the current received and sent meshnet invitations in two array properties. They are
 * reloaded whenever a MeshnetStateEvent reports Enabled, or a RefreshMeshnetInvitationList message
 * arrives. Both paths go through LoadInvites. It checks again that the meshnet service itself
 * reports Enabled, replaces both arrays, publishes MeshnetUpdateInvitations so listeners can read
 * the new arrays, and then syncs notifications with the received invites.
 */
#nullable enable
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Meshnet.LinkedDevices
{
    /// <summary>
    /// Service which handles Meshnet invites.
    /// </summary>
    public class LinkedDevicesService : ILinkedDevicesService,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<RefreshMeshnetInvitationList>
    {

        private readonly IMeshnetServiceInvites _serviceInvites;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<LinkedDevicesService> _logger;
        private readonly IMeshnetService _meshnetService;

        /// <summary>
        /// Initializ es a new instance of the <see cref="LinkedDevicesService"/>.
        /// </summary>
        public LinkedDevicesService(IMeshnetServiceInvites serviceInvites,
            IEventFacade eventFacade, ILogger<LinkedDevicesService> logger, IMeshnetService meshnetService)
        {
            // Both lists start empty, so readers never see null before the first load.
            ReceivedInvites = [];
            SentInvites = [];
            _serviceInvites = serviceInvites;
            _eventFacade = eventFacade;
            _logger = logger;
            _meshnetService = meshnetService;
        }

        /// <inheritdoc/>
#pragma warning disable S2376 // This is real property
        public MeshnetInvitation[] ReceivedInvites { get; private set; }
        /// <inheritdoc/>
        public MeshnetInvitation[] SentInvites { get; private set; }

        /// <summary>
        /// Gets invites when meshnet has enabled.
        /// </summary>
        /// <param name="message">Message with new Meshnet state.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Associated task.</returns>
        public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
        {
            _logger.LogInformation("Meshnet state at the time of trying to loading invites: {state}.", message.State);
            // The event's own state is the first gate. LoadInvites then asks the service again, so
            // a load needs Enabled from both.
            if (message.State != LorbeRel.Core.Models.Meshnet.MeshnetState.Enabled)
            {
                return;
            }

            _logger.LogInformation("Meshnet state at the time of loading invites: {state}.", message.State);

            await LoadInvites(nameof(MeshnetStateEvent));
        }
        /// <summary>
        /// Refreshes data based on RefreshMeshnetInvitationList message.
        /// </summary>
        /// <param name="notification">Notification.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Associated task.</returns>
        public async Task Handle(RefreshMeshnetInvitationList notification, CancellationToken ct)
        {
            // A refresh request is also dropped inside LoadInvites when the service does not
            // report Enabled.
            await LoadInvites(nameof(RefreshMeshnetInvitationList));
        }

        /// <summary>
        /// calledBy only names the triggering message in the log.
        /// </summary>
        private async Task LoadInvites(string calledBy)
        {
            if (await _meshnetService.GetMeshnetState() != LorbeRel.Core.Models.Meshnet.MeshnetState.Enabled)
            {
                return;
            }

            _logger.LogInformation("Loading invitations from {message}", calledBy);
            // The received invites are fetched and stored before the sent ones, and each property
            // is replaced as a whole array, not edited in place.
            ReceivedInvites = await _serviceInvites.GetReceivedInvites();
            SentInvites = await _serviceInvites.GetSentInvites();

            // The update event is published only after both arrays are assigned, so handlers
            // reading ReceivedInvites and SentInvites see the new data.
            await _eventFacade.PublishAsync(new MeshnetUpdateInvitations());

            // The spread builds a new collection from ReceivedInvites, so the sync call does not
            // get the property's own array.
            _serviceInvites.SyncNotificationWithReceivedInvites([.. ReceivedInvites]);
        }
    }
}
