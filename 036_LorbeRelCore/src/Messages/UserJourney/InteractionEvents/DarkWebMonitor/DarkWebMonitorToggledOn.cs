/*
 * User-journey marker class with no fields, recording the toggle-on interaction.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;

public sealed class DarkWebMonitorToggledOn : IUserJourneyEvent;
