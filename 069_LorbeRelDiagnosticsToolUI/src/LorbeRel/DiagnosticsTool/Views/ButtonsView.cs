using System.Linq;
using System.Windows.Controls;

namespace LorbeRel.DiagnosticsTool.Views;

/// <summary>
/// A column of buttons, each named after the view-model method it calls.
/// </summary>
internal static class ButtonsView
{
    public static StackPanel Of(params string[] actions)
    {
        var panel = new StackPanel { Margin = new System.Windows.Thickness(16) };
        foreach (var button in actions.Select(a => new Button { Name = a, Content = a, Margin = new System.Windows.Thickness(4) }))
        {
            panel.Children.Add(button);
        }

        return panel;
    }
}
