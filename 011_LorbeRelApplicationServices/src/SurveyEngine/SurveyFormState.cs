/*
 * Per-form trigger counter and the last show and close times.
 */
namespace LorbeRel.Application.Services.SurveyEngine;

public class SurveyFormState
{
    public int TriggerCount { get; set; }
    public DateTimeOffset? LastShown { get; set; }
    public DateTimeOffset? LastClosed { get; set; }
}
