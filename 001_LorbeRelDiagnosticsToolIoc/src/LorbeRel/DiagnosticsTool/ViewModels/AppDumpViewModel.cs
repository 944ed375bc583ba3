/*
 * Screen that starts an app dump through the injected strategy and can cancel it through a
 * canceller that this view model owns for its whole life.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.Logic.Dumps;

namespace LorbeRel.DiagnosticsTool.ViewModels;

public class AppDumpViewModel(AppDumpStrategy strategy) : Screen
{
    private readonly Canceller _canceller = new();

    public Task CreateDump() => strategy.Execute(_canceller);

    public void Cancel() => _canceller.Cancel();
}
