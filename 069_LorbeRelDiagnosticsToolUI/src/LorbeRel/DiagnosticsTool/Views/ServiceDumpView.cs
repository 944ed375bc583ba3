/*
 * Shows the same CreateDump and Cancel button panel that AppDumpView shows.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class ServiceDumpView : UserControl
{
    public ServiceDumpView()
    {
        Content = ButtonsView.Of("CreateDump", "Cancel");
    }
}
