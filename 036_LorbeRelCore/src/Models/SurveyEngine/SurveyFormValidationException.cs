using System;

namespace LorbeRel.Core.Models.SurveyEngine;

/// <summary>
/// Thrown by the <see cref="SurveyForm"/> invariant validator when a survey CDN payload violates the
/// "exactly one shape" rule (a rating form needs <c>Content</c>, a user-input form needs
/// <c>Steps</c>).
/// </summary>
public sealed class SurveyFormValidationException(string message) : Exception(message);
