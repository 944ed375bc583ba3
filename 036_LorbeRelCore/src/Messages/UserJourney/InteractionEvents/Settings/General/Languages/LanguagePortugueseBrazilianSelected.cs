/*
 * Field-free user-journey event; the type alone names the chosen language.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General.Languages;

public sealed class LanguagePortugueseBrazilianSelected : IUserJourneyEvent;
