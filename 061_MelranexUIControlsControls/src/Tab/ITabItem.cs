using Melranex.UI.Controls.Controls.Icons;

namespace Melranex.UI.Controls.Controls.Tab;

/// <summary>
/// A tab page as the tab header shows it: its name and, when ShowIcon is set, an icon.
/// </summary>
public interface ITabItem
{
    string Name { get; }

    bool ShowIcon { get; }

    IconTypes IconType { get; }
}
