using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// Builds the UI connection parameters from the persisted preferred-location settings.
/// </summary>
public interface IUiConnectionParametersBuilder
{
    Task<UiConnectParameters> BuildFromPreferredLocationSettings(ConnectAnalyticsData analyticsData, bool retry);
}
