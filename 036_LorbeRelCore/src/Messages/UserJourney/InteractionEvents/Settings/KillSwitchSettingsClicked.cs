/*
 * Empty IUserJourneyEvent marker whose type, not any field, distinguishes it from others.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings;

public sealed class KillSwitchSettingsClicked : IUserJourneyEvent;
