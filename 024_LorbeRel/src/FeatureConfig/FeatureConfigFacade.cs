/*
 * Exposes one named feature check per flag, each a thin async wrapper that passes one key constant
 * and the token to the inherited IsEnabled lookup. Nothing is cached here, so every call goes back
 * to the underlying feature configuration. Every check passes false as the default value except
 * IsFendatoWorkerEnabled.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.FeatureConfig
{
    /// <summary>
    /// Callers get one method per flag instead of handling key strings. Adding a flag takes a new
    /// key constant and a one-line method here.
    /// </summary>
    public class FeatureConfigFacade : FeatureFlagConfigBase, IFeatureConfigFacade
    {
        public FeatureConfigFacade(ILorbeRelFeatureConfig featureConfig) : base(featureConfig)
        {
        }

        public async Task<bool> RalreRaInstallEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.RalreRaInstallEnabled, ct);

        public async Task<bool> IsMenuBarEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.MenuBarEnabled, ct);

        public async Task<bool> IsMFAEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.MFAEnabled, ct);

        public async Task<bool> IsReferAFriendEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.ReferAFriendEnabled, ct);

        public async Task<bool> IsIpInfoIconEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.IpInfoIconEnabled, ct);

        public async Task<bool> IsGrpcUnidirectionalEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.GrpcUnidirectionalCommunicationEnabled, ct);

        public async Task<bool> IsGrpcBidirectionalEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.GrpcBidirectionalCommunicationEnabled, ct);

        public async Task<bool> IsFendatoEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.FendatoEnabled, ct);
        
        /// <summary>
        /// Reads the AppDeprecated key through IsEnabled like the enablement flags, so a true value
        /// means the app is marked deprecated.
        /// </summary>
        public async Task<bool> IsAppDeprecated(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.AppDeprecated, ct);

        public async Task<bool> IsSecurityScoreEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.SecurityScoreEnabled, ct);

        public async Task<bool> IsBreachScannerEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.BreachScannerEnabled, ct);

        public async Task<bool> IsUpdaterServiceEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.UpdaterServiceEnabled, ct);

        /// <summary>
        /// The method name differs from its key: it reads ServiceRestartCheckEnabled.
        /// </summary>
        public async Task<bool> IsRestartFlowAllowed(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.ServiceRestartCheckEnabled, ct);

        /// <summary>
        /// This is the only check that passes true as the default value; all the others pass false.
        /// </summary>
        public async Task<bool> IsFendatoWorkerEnabled(CancellationToken ct = default)
            => await IsEnabled(FeatureConfigConsts.FendatoWorkerEnabled, ct, true);
    }
}
