/*
 * Empty user-journey event marker; it has no state, so subscribers match its type only.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;

public sealed class MeshnetSettingsFileSharingContextToggleClicked : IUserJourneyEvent
{
}
