/*
 * A data-free MediatR notification typed as a user journey event, recognized by type.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ThreatProtection
{
    public sealed class DashboardsThreatProtectionTurnOnClicked : IUserJourneyEvent, INotification
    {
    }
}
