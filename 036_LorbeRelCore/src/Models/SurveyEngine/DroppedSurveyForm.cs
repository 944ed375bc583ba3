/*
 * Positional record of a form id and reason, compared by value.
 */
namespace LorbeRel.Core.Models.SurveyEngine;

public record DroppedSurveyForm(string FormId, string Reason);
