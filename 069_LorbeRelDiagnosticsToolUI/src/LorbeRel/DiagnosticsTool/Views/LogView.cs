/*
 * Builds the ReadLog button panel, then appends a wrapping text block named Text inside a scroll
 * viewer capped at 400 units high.
 */
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

public class LogView : UserControl
{
    public LogView()
    {
        var panel = ButtonsView.Of("ReadLog");
        panel.Children.Add(new ScrollViewer { MaxHeight = 400, Content = new TextBlock { Name = "Text", TextWrapping = System.Windows.TextWrapping.Wrap } });
        Content = panel;
    }
}
