/*
 * Data-less sealed IUserJourneyEvent; the class identity is the whole message content.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings;

public sealed class SplitTunnelingSettingsClicked : IUserJourneyEvent;
