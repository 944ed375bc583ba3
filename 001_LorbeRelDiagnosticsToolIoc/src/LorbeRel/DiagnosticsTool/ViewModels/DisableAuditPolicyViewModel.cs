using Caliburn.Micro;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Turns off Windows' auditing of the filtering platform (inferred from its name and its neighbours: see AuditPolicy).
/// </summary>
public class DisableAuditPolicyViewModel(ILogger<DisableAuditPolicyViewModel> logger) : Screen
{
    public void DisableAuditPolicy() => AuditPolicy.Set(false, logger);
}
