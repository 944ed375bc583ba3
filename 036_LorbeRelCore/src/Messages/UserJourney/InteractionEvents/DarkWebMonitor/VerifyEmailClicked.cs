/*
 * User-journey marker class without fields; the type names the verify click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class VerifyEmailClicked : IUserJourneyEvent;
