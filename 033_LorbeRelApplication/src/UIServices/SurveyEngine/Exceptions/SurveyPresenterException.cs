/*
 * Exception type for survey presenter failures. Both constructors tag the instance with the
 * "feature-survey" feature through TryAddFeature.
 */
using BrareVan.ErrorDrain.Types;

namespace LorbeRel.Application.UIServices.SurveyEngine.Exceptions;

public class SurveyPresenterException : Exception
{
    public SurveyPresenterException(string message)
        : base(message)
    {
        this.TryAddFeature(_ => "feature-survey");
    }

    public SurveyPresenterException(string message, Exception innerException)
        : base(message, innerException)
    {
        this.TryAddFeature(_ => "feature-survey");
    }
}

/// <summary>
/// Chains to the base message constructor, so it carries the same feature tag.
/// </summary>
public sealed class SurveyFlowUnsupportedFormTypeException : SurveyPresenterException
{
    public SurveyFlowUnsupportedFormTypeException(string message)
        : base(message)
    {
    }
}
