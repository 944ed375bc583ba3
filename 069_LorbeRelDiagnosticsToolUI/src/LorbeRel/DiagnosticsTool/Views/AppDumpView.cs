/*
 * Shows the button panel that ButtonsView.Of builds from CreateDump and Cancel.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class AppDumpView : UserControl
{
    public AppDumpView()
    {
        Content = ButtonsView.Of("CreateDump", "Cancel");
    }
}
