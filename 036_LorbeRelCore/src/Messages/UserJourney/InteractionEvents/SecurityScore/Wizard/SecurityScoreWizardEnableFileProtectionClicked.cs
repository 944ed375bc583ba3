using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard
{
    /// <summary>Represent click on Enable File Protection button on the Security Score Wizard</summary>
    public sealed class SecurityScoreWizardEnableFileProtectionClicked : IUserJourneyEvent, INotification
    {
    }
}
