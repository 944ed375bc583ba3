namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public interface IWalkthroughFeatureDisclaimer : IFeatureDisclaimer
{
    FeatureDisclaimerButton PrimaryButton { get; }

    FeatureDisclaimerButton SecondaryButton { get; }

    string TitleText { get; }

    string DescriptionText { get; }

    string AltText { get; }

    bool IsCloseable { get; }

    int Order { get; }
}
