using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

/// <summary>
/// Defines an interface for objects that require a unique accessibility name key.
/// </summary>
public interface IAccessibilityNamed
{
    /// <summary>
    /// Gets the accessibility translation key for the object.
    /// </summary>
    public TranslationKeys AccessibilityNameKey { get; }
}
