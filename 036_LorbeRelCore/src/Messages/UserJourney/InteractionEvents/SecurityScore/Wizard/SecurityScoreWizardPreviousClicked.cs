using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard
{
    /// <summary>Represent click on Previous button on the Security Score Wizard</summary>
    public sealed class SecurityScoreWizardPreviousClicked : IUserJourneyEvent, INotification
    {
    }
}
