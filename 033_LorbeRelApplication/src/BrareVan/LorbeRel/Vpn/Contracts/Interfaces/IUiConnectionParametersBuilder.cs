using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// Builds the connect parameters for the user's preferred location (auto-connect, onboarding,
/// and reconnecting after a preferred server expired).
/// </summary>
public interface IUiConnectionParametersBuilder
{
    Task<UiConnectParameters> BuildFromPreferredLocationSettings(
        ConnectAnalyticsData analyticsData,
        bool isCustomConfigOverrideAllowed = true);
}
