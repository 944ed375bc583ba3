/*
 * Drives the Meshnet intro screen: it decides whether to show the pending-invitations section and
 * opens learn-more documentation pages. The section flag is recomputed from the in-app
 * notification service on activation, on MeshnetStateEvent and on RefreshMeshnetInvitationList.
 * ShowPendingInvitationsBlock sets the flag straight to true without a lookup. Each of the two
 * link actions logs a user-journey event, starts an analytics publish without awaiting it, then
 * awaits the documentation page.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.Meshnet;
using System.Linq;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public class MeshnetIntroScreenViewModel : Screen, 
        IEventHandler<MeshnetStateEvent>, 
        IEventHandler<ShowPendingInvitationsBlock>,
        IEventHandler<RefreshMeshnetInvitationList>
    {
        private readonly IInAppNotificationService _inAppNotificationService;
        private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<MeshnetIntroScreenViewModel> _logger;
        public MeshnetIntroScreenViewModel(
            IInAppNotificationService inAppNotificationService,
            IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
            IEventFacade eventFacade,
            ILogger<MeshnetIntroScreenViewModel> logger)
        {
            _inAppNotificationService = inAppNotificationService;
            _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
            _eventFacade = eventFacade;
            _logger = logger;
        }

        protected override async Task OnActivateAsync(CancellationToken ct)
        {
            // The base activation is awaited before the flag is computed.
            await base.OnActivateAsync(ct);

            SetShowInvitationPendingSection();
        }

        private bool _showInvitationPendingSection;
        public bool ShowInvitationPendingSection
        {
            get => _showInvitationPendingSection;
            set
            {
                // Returning early on an unchanged value keeps repeated recomputations from raising
                // PropertyChanged each time.
                if (_showInvitationPendingSection == value)
                {
                    return;
                }

                _showInvitationPendingSection = value;
                NotifyOfPropertyChange(() => ShowInvitationPendingSection);
            }
        }

        /// <summary>
        /// The flag is true when at least one current in-app notification has the PendingInvitation
        /// type. An empty notification list gives false and hides the section.
        /// </summary>
        private void SetShowInvitationPendingSection() =>
            ShowInvitationPendingSection =
                _inAppNotificationService
                    .GetNotifications()
                    .Any(notification => notification.InAppNotificationType == InAppNotificationEventType.PendingInvitation);

        public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken) =>
            SetShowInvitationPendingSection();

        public async Task OpenTrafficRoutingPage()
        {
            _logger.LogUserJourneyEvent("MeshnetTrafficRoutingHyperlinkClicked");
            // "card2" tags this click in the analytics event. The publish is not awaited, so
            // opening the page does not wait on it.
            _eventFacade.PublishAsync(new MeshnetLearnMoreClicked { Value = "card2" }).SafeIgnore(_logger);
            await _meshnetDocumentationUrlsHandler.OpenWhatTrafficRoutingPage();
        }

        public async Task OpenRemoteAccessPage()
        {
            _logger.LogUserJourneyEvent("MeshnetRemoteAccessHyperlinkClicked");
            // "card1" tags the remote-access click, as opposed to "card2" for traffic routing.
            _eventFacade.PublishAsync(new MeshnetLearnMoreClicked { Value = "card1" }).SafeIgnore(_logger);
            await _meshnetDocumentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage();
        }

        public async Task Handle(RefreshMeshnetInvitationList notification, CancellationToken ct)
        {
            SetShowInvitationPendingSection();
        }

        public Task Handle(ShowPendingInvitationsBlock notification, CancellationToken ct)
        {
            // The flag is set directly instead of querying notifications, so the section shows
            // even when no PendingInvitation notification is listed yet. A later recompute from
            // activation or another event can turn it back off.
            ShowInvitationPendingSection = true;
            return Task.CompletedTask;
        }
    }
}
