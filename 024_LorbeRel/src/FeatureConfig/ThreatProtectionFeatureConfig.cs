/*
 * Reads the threat protection switches, plus one string setting, from the injected configuration,
 * with one GetValue call per method and the caller's token. Every boolean switch defaults to false
 * except UseLibmanglerLoki, which defaults to true.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using FeatureConfig.Abstractions;

namespace LorbeRel.FeatureConfig
{
    public class ThreatProtectionFeatureConfig : IThreatProtectionFeatureConfig
    {
        private readonly IFeatureConfig _featureConfig;

        public ThreatProtectionFeatureConfig(IFeatureConfig featureConfig)
        {
            _featureConfig = featureConfig;
        }

        public async Task<bool> IsThreatProtectionEnabled(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.ThreatProtectionEnabled, ct, false);
        }

        public async Task<bool> IsThreatProtectionDeprecated(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.ThreatProtectionDeprecated, ct, false);
        }

        /// <summary>
        /// Uses the string form of GetValue with "*" as the default, and returns the value as
        /// given, without splitting or parsing it.
        /// </summary>
        public async Task<string> MonitoringExtensions(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.MonitoringExtensions, ct, "*");
        }

        public async Task<bool> IsThreatProtectionEnabledByAPI(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.EnableThreatProtectionByAPI, ct, false);
        }

        /// <summary>
        /// GrpcFeatureFlag.GetIsThreatProtectionIpcEnabled reads this without a token, so that path
        /// uses the default token.
        /// </summary>
        public async Task<bool> IsUsingIpcCommChannel(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.ThreatProtectionIsUsingIpcCommChannel, ct, false);
        }

        /// <summary>
        /// The only switch in this class that reads as on by default.
        /// </summary>
        public async Task<bool> UseLibmanglerLoki(CancellationToken ct = default)
        {
            return await _featureConfig.GetValue(FeatureConfigConsts.UseLibmanglerLoki, ct, true);
        }
    }
}
