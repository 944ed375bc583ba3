using System;

namespace BrareVan.LorbeRel.Audit.Models;

/// <summary>
/// Time spent in one target on one day.
/// </summary>
public sealed class AuditCalculation
{
    public DateTime Created { get; init; }

    public AuditTarget Target { get; init; }

    public TimeSpan SessionDuration { get; init; }
}
