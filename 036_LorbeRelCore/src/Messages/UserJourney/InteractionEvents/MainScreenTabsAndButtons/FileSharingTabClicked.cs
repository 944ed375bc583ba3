/*
 * Payload-free user-journey event; its type identifies which main-screen tab was clicked.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;

public sealed class FileSharingTabClicked : IUserJourneyEvent;
