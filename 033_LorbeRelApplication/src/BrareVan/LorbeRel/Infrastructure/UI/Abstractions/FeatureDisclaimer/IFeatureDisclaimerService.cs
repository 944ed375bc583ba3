/*
 * Shows the feature disclaimer popup, asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;

public interface IFeatureDisclaimerService
{
    Task ShowPopup();
}
