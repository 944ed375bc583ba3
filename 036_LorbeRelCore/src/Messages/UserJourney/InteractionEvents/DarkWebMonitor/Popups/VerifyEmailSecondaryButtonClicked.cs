/*
 * Field-free user-journey event for the verify popup's secondary button click.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Popups;

public sealed class VerifyEmailSecondaryButtonClicked : IUserJourneyEvent;
