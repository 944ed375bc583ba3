/*
 * Payload-free IUserJourneyEvent message; receivers can only tell it apart by its type.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Referral;

public sealed class ShareViaEmailClicked : IUserJourneyEvent;
