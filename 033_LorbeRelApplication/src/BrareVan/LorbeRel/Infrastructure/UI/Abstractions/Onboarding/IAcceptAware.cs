using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

/// <summary>
/// A page that applies the user's choice when onboarding is accepted.
/// </summary>
public interface IAcceptAware
{
    Task ApplyFeaturePreferences();
}
