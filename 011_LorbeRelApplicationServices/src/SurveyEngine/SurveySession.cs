using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Application.Services.SurveyEngine;

/// <summary>
/// The survey flow state that lives only as long as the process.
/// </summary>
public sealed class SurveySession : ISurveySession
{
    /// <inheritdoc/>
    public SurveyConfig? Config { get; set; }

    /// <inheritdoc/>
    public bool FeatureEnabled { get; set; }

    /// <inheritdoc/>
    public string? OpenFormId { get; set; }

    /// <inheritdoc/>
    public Dictionary<string, string> PendingForms { get; } = [];
}
