using Caliburn.Micro;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Turns on Windows' auditing of the filtering platform (inferred from its name and its neighbours: see AuditPolicy).
/// </summary>
public class EnableAuditPolicyViewModel(ILogger<EnableAuditPolicyViewModel> logger) : Screen
{
    public void EnableAuditPolicy() => AuditPolicy.Set(true, logger);
}
