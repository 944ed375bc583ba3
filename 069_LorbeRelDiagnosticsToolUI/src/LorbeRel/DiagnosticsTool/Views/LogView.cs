using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class LogView : UserControl
{
    public LogView()
    {
        // Nothing in the tree names this view's controls.
    }
}
