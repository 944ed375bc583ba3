/*
 * A feature disclaimer with walkthrough content: a primary button, title, description, alternative
 * text, and whether it can be closed.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public interface IWalkthroughFeatureDisclaimer : IFeatureDisclaimer
{
    FeatureDisclaimerButton PrimaryButton { get; }

    string TitleText { get; }

    string DescriptionText { get; }

    string AltText { get; }

    bool IsCloseable { get; }
}
