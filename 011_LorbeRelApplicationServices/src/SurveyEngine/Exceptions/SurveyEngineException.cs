using BrareVan.ErrorDrain.Types;

namespace LorbeRel.Application.Services.SurveyEngine.Exceptions;

public class SurveyEngineException : Exception
{
    public SurveyEngineException(string message) : base(message)
    {
        // Tags every survey exception and its subclasses with the feature name for error
        // reporting.
        this.TryAddFeature(_ => "feature-survey");
    }

    public SurveyEngineException(string message, Exception innerException) : base(message, innerException)
    {
        this.TryAddFeature(_ => "feature-survey");
    }
}

/// <summary>
/// Thrown when state of a survey form or feature cannot be found.
/// </summary>
public sealed class SurveyStateNotFoundException : SurveyEngineException
{
    public SurveyStateNotFoundException(string message) : base(message)
    {
    }
}

/// <summary>
/// Thrown when state cannot be reconciled with the fetched configuration.
/// </summary>
public sealed class SurveyStateReconcileException : SurveyEngineException
{
    public SurveyStateReconcileException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

/// <summary>
/// Thrown when state cannot be updated in the settings storage.
/// </summary>
public sealed class SurveyStateUpdateException : SurveyEngineException
{
    public SurveyStateUpdateException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
