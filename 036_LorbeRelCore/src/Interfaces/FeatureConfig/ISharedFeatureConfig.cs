/*
 * Reads shared feature flags asynchronously, and each call accepts an optional CancellationToken
 * that defaults to none. The whole interface is marked obsolete in favour of
 * IOptionsMonitor<SharedFeatureConfig>, so the compiler warns at each place that references it.
 * Every member returns Task<bool> except FendatoWorkerBatchSize, so each call answers a single
 * on-or-off question about one feature.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

[Obsolete("WVPN-18287. Use IOptionsMonitor<SharedFeatureConfig> directly")]
public interface ISharedFeatureConfig
{
    Task<bool> IsNatEnabled(CancellationToken ct = default);

    Task<bool> IsLocalNetworkAccessEnabled(CancellationToken ct = default);

    Task<bool> IsBugsnagCrashReportingEnabled(CancellationToken ct = default);

    Task<bool> FileSharingChangeDownloadsLocationEnabled(CancellationToken ct = default);

    Task<bool> UseMelranexNat(CancellationToken ct = default);

    Task<bool> MeshnetMultiUserPreventionEnabled(CancellationToken ct = default);

    Task<bool> IsAdditionalConnectionAnalyticsReportingEnabled(CancellationToken ct = default);

    Task<bool> IsFendatoCrashReportingV2Enabled(CancellationToken ct = default);

    Task<bool> IsAppCenterCrashReportingEnabled(CancellationToken ct = default);

    /// <summary>
    /// The only non-boolean setting: the uint type rules out negative batch sizes.
    /// </summary>
    Task<uint> FendatoWorkerBatchSize(CancellationToken ct = default);

    Task<bool> FendatoWorkerDataCompression(CancellationToken ct = default);
    /// <summary>
    /// Whether the leak block lets meshnet's adapter through beside the VPN's.
    /// </summary>
    Task<bool> IsMultipleAdaptersEnabled(CancellationToken ct = default);

    /// <summary>
    /// Whether meshnet may start over a ValsaLia connection without reconnecting it.
    /// </summary>
    Task<bool> SeamlessValsaliaReconfiguration(CancellationToken ct = default);
}
