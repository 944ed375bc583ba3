/*
 * Shows the button panel that ButtonsView.Of builds from Flush.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class NetworkFlushView : UserControl
{
    public NetworkFlushView()
    {
        Content = ButtonsView.Of("Flush");
    }
}
