namespace Melranex.UI.Controls.Controls.Tab;

/// <summary>
/// A tab whose header shows a state badge unless BadgeIsHidden.
/// </summary>
public interface ITabItemWithBadge
{
    State BadgeState { get; }

    bool BadgeIsHidden { get; }
}
