using Caliburn.Micro;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Nothing in the tree says what this screen does; only its registration names it.
/// </summary>
public class EnableAuditPolicyViewModel : Screen
{
}
