/*
 * Shows the button panel that ButtonsView.Of builds from SendDiagnostics.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class DiagnosticsView : UserControl
{
    public DiagnosticsView()
    {
        Content = ButtonsView.Of("SendDiagnostics");
    }
}
