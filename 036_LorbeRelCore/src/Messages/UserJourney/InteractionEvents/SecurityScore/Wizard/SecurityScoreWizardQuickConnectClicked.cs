using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard
{
    /// <summary>Represent click on Quick Connect button on the Security Score Wizard</summary>
    public sealed class SecurityScoreWizardQuickConnectClicked : IUserJourneyEvent, INotification
    {
    }
}
