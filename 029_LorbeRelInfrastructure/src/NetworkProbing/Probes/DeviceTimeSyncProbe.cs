/*
 * Measures how far the local clock is from an NTP server and writes the offset into the shared
 * ProbingResult. When the probe is disabled or the server answers without synchronizing, every
 * time field stays null, which HasFailures treats as not a failure. Only a thrown exception sets
 * DeviceTimeSynchronizationSuccessful to false.
 */
using GuerrillaNtp;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

public class DeviceTimeSyncProbe : IDeviceTimeSyncProbe, IProbe
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    private readonly ILogger<DeviceTimeSyncProbe> _logger;

    private readonly NtpClient _client;

    public DeviceTimeSyncProbe(IOptionsMonitor<LorbeRelFeatureConfig> featureConfig, ILogger<DeviceTimeSyncProbe> logger)
    {
        _featureConfig = featureConfig;
        _logger = logger;
        // The NTP server is read once, here; the enabled flag is re-read on every call, but
        // changing the server in config needs a new instance.
        _client = new NtpClient(featureConfig.CurrentValue.DeviceTimeSyncProbeNtpServer);
    }

    public async Task Probe(ProbingResult input)
    {
        if (!_featureConfig.CurrentValue.DeviceTimeSyncProbeEnabled)
        {
            return;
        }

        try
        {
            NtpClock ntpClock = await _client.QueryAsync().ConfigureAwait(continueOnCapturedContext: false);
            // This returns early without setting DeviceTimeSynchronizationSuccessful, so an
            // unsynchronized reply counts as no result rather than a failure.
            if (!ntpClock.Synchronized)
            {
                _logger.LogWarning("Unable to synchronize with NTP server {endpoint}", _featureConfig.CurrentValue.DeviceTimeSyncProbeNtpServer);
                return;
            }

            input.DeviceTimeSynchronizationDifference = ntpClock.CorrectionOffset;
            // The same offset is stored twice; an offset of 1500 ms becomes 1.5 here.
            input.DeviceTimeSynchronizationDifferenceInSeconds = ntpClock.CorrectionOffset.TotalSeconds;
            input.DeviceTimeSynchronizationSuccessful = true;
            _logger.LogInformation("Device time: {0}, Actual time: {1}, Time difference: {2}", NtpClock.LocalFallback.UtcNow, ntpClock.Now.UtcDateTime, ntpClock.CorrectionOffset);
        }
        catch
        {
            // Any exception from the query ends here; the offset fields stay null and the result
            // is marked failed.
            _logger.LogError("NTP synchronization failed");
            input.DeviceTimeSynchronizationSuccessful = false;
        }
    }
}
