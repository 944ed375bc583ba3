/*
 * Empty sealed IUserJourneyEvent message; its type alone identifies the event, carrying no data.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.SplitTunneling;

public sealed class SplitTunnelingToggledOff : IUserJourneyEvent;
