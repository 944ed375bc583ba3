using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Caliburn.Micro;

namespace LorbeRel.DiagnosticsTool.Views;

/// <summary>
/// One tab per screen of the shell, each showing that screen's view.
/// </summary>
public class ShellView : UserControl
{
    public ShellView()
    {
        var host = new FrameworkElementFactory(typeof(ContentControl));
        host.SetBinding(View.ModelProperty, new Binding());
        Content = new TabControl { Name = "Items", DisplayMemberPath = "DisplayName", ContentTemplate = new DataTemplate { VisualTree = host } };
    }
}
