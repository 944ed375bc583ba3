/*
 * Screen that starts a service dump through the injected strategy and passes it the token of a
 * canceller it owns, so that Cancel can stop a dump that is running.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.Logic.Dumps;

namespace LorbeRel.DiagnosticsTool.ViewModels;

public class ServiceDumpViewModel(ServiceDumpStrategy strategy) : Screen
{
    private readonly Canceller _canceller = new();

    public Task CreateDump() => strategy.Execute(_canceller.Token);

    public void Cancel() => _canceller.Cancel();
}
