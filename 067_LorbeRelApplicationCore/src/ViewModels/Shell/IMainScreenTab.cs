using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.Core.ViewModels.Shell;

/// <summary>
/// A tab of the main screen. Tabs are ordered by Weight and placed on one side by Docking.
/// </summary>
public interface IMainScreenTab : IActivate, IDeactivate
{
    int Weight { get; }

    bool Available { get; }

    /// <summary>
    /// Must set the value when adding a new tab.
    /// Value: | ClassName_PropertyName |
    /// </summary>
    string AutomationId { get; }

    Dock Docking { get; }

    /// <summary>
    /// True for a tab shown in the navigation menu's footer instead of its main list.
    /// </summary>
    bool IsFooter => false;

    /// <summary>
    /// True when the tab acts as a button instead of opening content.
    /// </summary>
    bool IsButton { get; }

    Task OnTabInitializingAsync();

    Task OnNavigationRequested();

    IconTypes IconType { get; }

    State State { get; }

    /// <summary>
    /// Tooltip text that needs to be displayed if tab is disabled for some reason
    /// </summary>
    string ToolTipText { get; }
}
