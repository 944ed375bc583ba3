/*
 * User-journey marker class with no fields, recording the toggle-off interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class DarkWebMonitorToggledOff : IUserJourneyEvent;
