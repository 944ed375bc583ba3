/*
 * Reads named feature settings asynchronously as bool, string or int; each call accepts a
 * cancellation token and a fallback of false, empty string or zero.
 */
namespace LorbeRel.Core.Interfaces.FeatureConfig;

using System.Threading;
using System.Threading.Tasks;

public interface ILorbeRelFeatureConfig
{
    Task<bool> GetFeatureConfigBoolValue(string configName, CancellationToken ct = default, bool defaultValue = false);

    Task<string> GetFeatureConfigStringValue(string configName, CancellationToken ct = default, string defaultValue = "");

    Task<int> GetFeatureConfigIntValue(string configName, CancellationToken ct = default, int defaultValue = default);
}
