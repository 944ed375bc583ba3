/*
 * Sealed IUserJourneyEvent with no members; only its type carries meaning to handlers.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Profile;

public sealed class AddBrowserExtensionClicked : IUserJourneyEvent;
