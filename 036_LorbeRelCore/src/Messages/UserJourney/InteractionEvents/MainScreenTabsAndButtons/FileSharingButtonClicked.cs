/*
 * Payload-free user-journey event; its type identifies which main-screen button was clicked.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;

public sealed class FileSharingButtonClicked : IUserJourneyEvent;
