/*
 * Conductor that receives every tool screen through constructor injection and keeps them together
 * in its Items collection, so the shell can switch between them.
 */
using Caliburn.Micro;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Holds the tool's screens, one active at a time.
/// </summary>
public class ShellViewModel : Conductor<IScreen>.Collection.OneActive
{
    public ShellViewModel(
        DiagnosticsViewModel diagnostics,
        AppResetViewModel appReset,
        AppDumpViewModel appDump,
        ServiceDumpViewModel serviceDump,
        NetworkFlushViewModel networkFlush,
        DnsToggleViewModel dnsToggle,
        EnableAuditPolicyViewModel enableAuditPolicy,
        DisableAuditPolicyViewModel disableAuditPolicy,
        LogViewModel log)
    {
        // Items keeps this array's order, so reordering these arguments changes the order of the
        // screens.
        Items.AddRange(new IScreen[] { diagnostics, appReset, appDump, serviceDump, networkFlush, dnsToggle, enableAuditPolicy, disableAuditPolicy, log });
    }
}
