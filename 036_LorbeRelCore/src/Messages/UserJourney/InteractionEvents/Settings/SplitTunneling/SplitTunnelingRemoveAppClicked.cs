/*
 * Sealed IUserJourneyEvent with no members; only its type carries meaning to handlers.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.SplitTunneling;

public sealed class SplitTunnelingRemoveAppClicked : IUserJourneyEvent;
