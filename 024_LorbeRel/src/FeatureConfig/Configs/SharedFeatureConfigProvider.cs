/*
 * Exposes SharedFeatureConfig values as task-returning getters for ISharedFeatureConfig. Each
 * getter reads the monitor's CurrentValue when called and wraps the value in a completed task with
 * Task.FromResult. As a result, reloaded options appear on the next call and the cancellation
 * token has no effect.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.FeatureConfig.Configs;

public class SharedFeatureConfigProvider : ISharedFeatureConfig
{
    private readonly IOptionsMonitor<LorbeRel.Core.Models.Settings.SharedFeatureConfig> _featureConfig;

    public SharedFeatureConfigProvider(IOptionsMonitor<LorbeRel.Core.Models.Settings.SharedFeatureConfig> featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public Task<bool> IsNatEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.NatEnabled);

    /// <summary>
    /// Method and property names differ here: the answer comes from MeshnetLocalNetworkAccess.
    /// </summary>
    public Task<bool> IsLocalNetworkAccessEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.MeshnetLocalNetworkAccess);

    public Task<bool> IsBugsnagCrashReportingEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.IsBugsnagCrashReportingEnabled);

    public Task<bool> FileSharingChangeDownloadsLocationEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.FileSharingChangeDownloadsLocationEnabled);

    /// <summary>
    /// Separate from the NatEnabled value read by IsNatEnabled; this getter does not consult that
    /// flag.
    /// </summary>
    public Task<bool> UseMelranexNat(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.UseMelranexNat);

    public Task<bool> MeshnetMultiUserPreventionEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled);

    /// <summary>
    /// Reads EnableAdditionalConnectionAnalyticsReporting, whose words are ordered differently from
    /// the method name.
    /// </summary>
    public Task<bool> IsAdditionalConnectionAnalyticsReportingEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.EnableAdditionalConnectionAnalyticsReporting);

    public Task<bool> IsFendatoCrashReportingV2Enabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.FendatoCrashReportingV2Enabled);

    /// <summary>
    /// This is one of three independent crash-reporting flags, alongside Bugsnag and
    /// FendatoCrashReportingV2, and each reads its own property.
    /// </summary>
    public Task<bool> IsAppCenterCrashReportingEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.IsAppCenterCrashReportingEnabled);

    /// <summary>
    /// The value is typed uint, so a negative batch size cannot be configured, but zero is passed
    /// through unchanged.
    /// </summary>
    public Task<uint> FendatoWorkerBatchSize(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.FendatoWorkerBatchSize);

    public Task<bool> FendatoWorkerDataCompression(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.FendatoWorkerDataCompression);
    public Task<bool> IsMultipleAdaptersEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.IsMultipleAdaptersEnabled);
    public Task<bool> SeamlessValsaliaReconfiguration(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.SeamlessValsaliaReconfiguration);

}
