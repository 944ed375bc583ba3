/*
 * Screen whose Reset action hands the work straight to the injected BridaLiaReset.
 */
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;

namespace LorbeRel.DiagnosticsTool.ViewModels;

public class AppResetViewModel(BridaLiaReset reset) : Screen
{
    public void Reset() => reset.Reset();
}
