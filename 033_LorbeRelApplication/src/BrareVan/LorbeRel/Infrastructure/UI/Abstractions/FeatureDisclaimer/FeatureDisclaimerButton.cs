/*
 * A disclaimer button's text and alternative text, fixed at creation, and a visibility flag that
 * can change later.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public class FeatureDisclaimerButton
{
    public string Text { get; init; } = string.Empty;

    public string AltText { get; init; } = string.Empty;

    public bool IsVisible { get; set; }
}
