/*
 * Mutable session contract; PendingForms has no setter, so callers change the dictionary's
 * contents instead of replacing it.
 */
using LorbeRel.Core.Models.SurveyEngine;
using System.Collections.Generic;

namespace LorbeRel.Application.Services.SurveyEngine;

public interface ISurveySession
{
    SurveyConfig? Config { get; set; }

    string? OpenFormId { get; set; }

    bool FeatureEnabled { get; set; }

    Dictionary<string, string> PendingForms { get; }
}
