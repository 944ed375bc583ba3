/*
 * Field-free user-journey event for the popup's primary button in this flow.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor.Popups;

public sealed class AddEmailPrimaryButtonClicked : IUserJourneyEvent;
