/*
 * Immutable value, visible only inside this assembly, that pairs a SurveyFeature with a
 * SurveyForm.
 */
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Application.Services.SurveyEngine;

internal readonly record struct FormMatch(SurveyFeature Feature, SurveyForm Form);
