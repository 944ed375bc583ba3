/*
 * Holds the dashboard's web, file and vulnerability cards, and turns two tab requests into
 * page-navigation events. The constructor makes this screen conduct each card, so the cards are
 * activated and deactivated together with the dashboard. Each handler publishes the matching
 * show-screen message on the UI thread through the event facade. This class does not switch pages
 * itself; it only publishes the request.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Cards
{
    /// <summary>
    /// The three feature cards of the threat-protection dashboard, activated together with it. A
    /// request to show the files or vulnerability tab (from a toast) opens that feature's page.
    /// </summary>
    public class ThreatProtectionCardsViewModel : Screen,
        IUiEventHandler<DisplayThreatProtectionFilesTab>,
        IUiEventHandler<DisplayThreatProtectionVulnerabilityTab>
    {
        /// <summary>
        /// Event bus used only to publish the two show-screen requests below.
        /// </summary>
        private readonly IEventFacade _eventFacade;

        public WebProtectionCardViewModel WebProtectionCard { get; }
        public FileProtectionCardViewModel FileProtectionCard { get; }
        public VulnerabilityDetectionCardViewModel VulnerabilityDetectionCard { get; }

        public ThreatProtectionCardsViewModel(
            IEventFacade eventFacade,
            WebProtectionCardViewModel webProtectionCard,
            FileProtectionCardViewModel fileProtectionCard,
            VulnerabilityDetectionCardViewModel vulnerabilityDetectionCard)
        {
            _eventFacade = eventFacade;
            WebProtectionCard = webProtectionCard;
            FileProtectionCard = fileProtectionCard;
            VulnerabilityDetectionCard = vulnerabilityDetectionCard;

            // With ConductWith, the cards follow this screen's activation and deactivation; a card
            // not conducted here would stay inactive when the dashboard opens.
            WebProtectionCard.ConductWith(this);
            FileProtectionCard.ConductWith(this);
            VulnerabilityDetectionCard.ConductWith(this);
        }

        /// <summary>
        /// The request is forwarded as a ShowFileProtectionScreen message carrying no data. The
        /// incoming message's contents are not used.
        /// </summary>
        public async Task Handle(DisplayThreatProtectionFilesTab message, CancellationToken cancellationToken)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowFileProtectionScreen(), cancellationToken);
        }

        public async Task Handle(DisplayThreatProtectionVulnerabilityTab message, CancellationToken cancellationToken)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowVulnerabilityDetectionScreen(), cancellationToken);
        }
    }
}
