/*
 * Outcome, token, elapsed time and any exception of one pipe token query.
 */
using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Infrastructure.Token;

public readonly record struct AppTokenQueryResult(
    AppTokenQueryOutcome Outcome,
    string? Token,
    TimeSpan Elapsed,
    Exception? Failure);
