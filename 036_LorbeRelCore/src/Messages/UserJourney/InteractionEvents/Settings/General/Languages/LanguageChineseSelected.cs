/*
 * Field-free user-journey event; one type exists per selectable language, this one included.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General.Languages;

public sealed class LanguageChineseSelected : IUserJourneyEvent;
