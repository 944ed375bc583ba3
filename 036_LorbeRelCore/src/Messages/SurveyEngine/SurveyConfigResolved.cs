/*
 * Event pairing a SurveyConfig with its DroppedSurveyForm list, both get-only and set only in the
 * constructor.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Core.Messages.SurveyEngine;

public sealed class SurveyConfigResolved : IEvent
{
    public SurveyConfigResolved(
        SurveyConfig config,
        IReadOnlyList<DroppedSurveyForm> droppedForms)
    {
        Config = config;
        // Stores the given list reference uncopied, without a null check.
        DroppedForms = droppedForms;
    }

    public SurveyConfig Config { get; }
    public IReadOnlyList<DroppedSurveyForm> DroppedForms { get; }
}
