using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

/// <summary>
/// Failures of a request that are not reported as errors; a failure is ignored when any added
/// match fits it.
/// </summary>
public sealed class ErrorReportingSettings
{
    private readonly List<ErrorReportingMatch> _ignored = new();

    public void Ignore(Action<ErrorReportingMatch> configure)
    {
        var match = new ErrorReportingMatch();
        configure(match);
        _ignored.Add(match);
    }

    public bool IsIgnored(Models.Result.ErrorType errorType) => _ignored.Any(match => match.Matches(errorType));
}

/// <summary>
/// Which failures a match covers; a match with no error type set covers none.
/// </summary>
public sealed class ErrorReportingMatch
{
    private Models.Result.ErrorType? _errorType;

    public void ErrorType(Models.Result.ErrorType errorType) => _errorType = errorType;

    internal bool Matches(Models.Result.ErrorType errorType) => _errorType == errorType;
}
