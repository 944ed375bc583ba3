/*
 * Shows the button panel that ButtonsView.Of builds from Reset.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class AppResetView : UserControl
{
    public AppResetView()
    {
        Content = ButtonsView.Of("Reset");
    }
}
