using System.Collections.Generic;
using BrareVan.LorbeRel.Audit.Models;

namespace BrareVan.LorbeRel.Audit.Calculation;

/// <summary>
/// The service's answer to <see cref="AuditCalculationsRequest"/>.
/// </summary>
public sealed class AuditCalculationsMessage
{
    public IReadOnlyList<AuditCalculation> Calculations { get; init; } = [];
}
