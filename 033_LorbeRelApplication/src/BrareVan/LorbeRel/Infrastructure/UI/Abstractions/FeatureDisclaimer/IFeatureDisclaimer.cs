using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

/// <summary>
/// A disclaimer a feature shows once, in a popup the shell hosts.
/// </summary>
public interface IFeatureDisclaimer
{
    bool IsFeatureEnabled();

    Task ShowFeature(CancellationToken ct);

    Task PrimaryButtonClick(CancellationToken ct);

    Task SecondaryButtonClick(CancellationToken ct);

    Task CloseButtonClick(CancellationToken ct);

    /// <summary>
    /// Marks the disclaimer as seen without showing it.
    /// </summary>
    Task Dismiss(CancellationToken ct) => Task.CompletedTask;

    FeatureDisclaimerButton SecondaryButton { get; }

    int Order { get; }
}
