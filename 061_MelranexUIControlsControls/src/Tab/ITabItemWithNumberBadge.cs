namespace Melranex.UI.Controls.Controls.Tab;

/// <summary>
/// A tab whose header shows a count unless HideBadge.
/// </summary>
public interface ITabItemWithNumberBadge
{
    int BadgeValue { get; }

    bool HideBadge { get; }
}
