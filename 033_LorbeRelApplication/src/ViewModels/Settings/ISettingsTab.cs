using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// A section listed in the settings overview. The overview filters sections by Available and sorts
/// them by Order.
/// </summary>
public interface ISettingsTab
{
    /// <summary>
    /// Logged as a user journey event when the user picks this tab from the menu.
    /// </summary>
    string UserJourneyEvent { get; }

    TranslationKeys Title { get; }

    /// <summary>
    /// Gets the icon to display next to <see cref="Title"/>
    /// </summary>
    IconTypes Icon { get; }

    /// <summary>
    /// Gets the order in which settings tabs are displayed from top to bottom
    /// </summary>
    public int Order { get; }

    /// <summary>
    /// Defaults to true, so implementers only override it to hide a tab.
    /// </summary>
    public bool Available => true;

    string AutomationId { get; }
}
