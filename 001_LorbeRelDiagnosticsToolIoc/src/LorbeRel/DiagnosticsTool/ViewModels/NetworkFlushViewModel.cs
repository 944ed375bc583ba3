/*
 * Screen whose Flush action runs the injected NetworkFlush once per call.
 */
using Caliburn.Micro;
using Liberation.Diagnostics;

namespace LorbeRel.DiagnosticsTool.ViewModels;

public class NetworkFlushViewModel(NetworkFlush networkFlush) : Screen
{
    public void Flush() => networkFlush.Execute();
}
