/*
 * Reads settings used across components, including NAT, local network access, Fendato worker
 * batching, adapters, OpenVPN DCO, certificate validation, crash reporting and analytics, through
 * helpers inherited from FeatureConfigBase. Each method passes a fixed key, the caller's token and
 * a default, which is a literal in all but two methods. Some methods are async and await the
 * helper, while others return the helper's task directly. Callers get a Task either way, but if
 * the helper throws synchronously, the non-async methods throw at the call rather than inside the
 * task.
 */
using System.Threading;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using System.Threading.Tasks;
namespace LorbeRel.FeatureConfig.Configs;

public class SharedFeatureConfig : FeatureConfigBase, ISharedFeatureConfig
{
    public SharedFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
    }

    public async Task<bool> IsNatEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("NatEnabled", ct, true);
    }

    public async Task<bool> IsLocalNetworkAccessEnabled(CancellationToken ct = default)
    {
        // The key has a "Meshnet" prefix that the method name lacks.
        return await IsEnabled("MeshnetLocalNetworkAccess", ct, true);
    }

    public async Task<uint> FendatoWorkerBatchSize(CancellationToken ct = default)
    {
        // This is the only unsigned read in these classes, done through Get32IntValue with default
        // 0u. Nothing here maps zero to any other batch size.
        return await Get32IntValue("FendatoWorkerBatchSize", ct, 0u);
    }

    public async Task<bool> FendatoWorkerDataCompression(CancellationToken ct = default)
    {
        return await IsEnabled("FendatoWorkerDataCompression", ct, false);
    }

    /// <summary>
    /// Returns the helper's task without awaiting it, so this call builds no async state machine.
    /// </summary>
    public Task<bool> IsMultipleAdaptersEnabled(CancellationToken ct = default)
    {
        return IsEnabled("IsMultipleAdaptersEnabled", ct, false);
    }

    public Task<bool> SeamlessValsaliaReconfiguration(CancellationToken ct = default)
    {
        return IsEnabled("SeamlessValsaliaReconfiguration", ct, false);
    }

    public Task<bool> IsBugsnagCrashReportingEnabled(CancellationToken ct = default)
    {
        return IsEnabled("IsBugsnagCrashReportingEnabled", ct, true);
    }

    public Task<bool> OpenVpnDcoTcpEnabled(CancellationToken ct = default)
    {
        return IsEnabled("OpenVpnDcoTcpEnabled", ct, false);
    }

    public Task<bool> OpenVpnDcoUdpEnabled(CancellationToken ct = default)
    {
        return IsEnabled("OpenVpnDcoUdpEnabled", ct, false);
    }

    public async Task<bool> FileSharingChangeDownloadsLocationEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("FileSharingChangeDownloadsLocationEnabled", ct, true);
    }

    /// <summary>
    /// The Melranex NAT and Whisper switches are both off by default. The Whisper connection
    /// timeout is read separately in ConnectionFeatureConfig.
    /// </summary>
    public async Task<bool> UseMelranexNat(CancellationToken ct = default)
    {
        return await IsEnabled("UseMelranexNat", ct, false);
    }

    public async Task<bool> CalroRioEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("CalroRioEnabled", ct, false);
    }

    public async Task<bool> MeshnetMultiUserPreventionEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("MeshnetMultiUserPreventionEnabled", ct, false);
    }

    /// <summary>
    /// Neither parameter has a default, so callers must pass a token and choose the fallback value
    /// themselves; it is not fixed here.
    /// </summary>
    public Task<bool> IsFallbackToOldCertificateValidationEnabled(CancellationToken ct, bool defaultValue)
    {
        return IsEnabled("FallbackToOldCertificateValidation", ct, defaultValue);
    }

    public Task<bool> IsPdpFlowEnabled(CancellationToken ct, bool defaultValue)
    {
        return IsEnabled("PdpFlowEnabled", ct, defaultValue);
    }

    public async Task<bool> IsAdditionalConnectionAnalyticsReportingEnabled(CancellationToken ct = default)
    {
        // The key begins with "Enable" while the method name begins with "Is", the same pattern as
        // the DNS leak protection keys on the service side.
        return await IsEnabled("EnableAdditionalConnectionAnalyticsReporting", ct, true);
    }

    public async Task<bool> IsFendatoCrashReportingV2Enabled(CancellationToken ct = default)
    {
        return await IsEnabled("FendatoCrashReportingV2Enabled", ct, false);
    }

    public async Task<bool> IsAppCenterCrashReportingEnabled(CancellationToken ct = default)
    {
        return await IsEnabled("IsAppCenterCrashReportingEnabled", ct, false);
    }
}
