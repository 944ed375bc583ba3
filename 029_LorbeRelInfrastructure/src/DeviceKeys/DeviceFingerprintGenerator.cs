/*
 * Builds a hardware fingerprint string for the device. It tries the Windows machine GUID through
 * DeviceIdBuilder first, then the OS info retriever, and finally a random GUID. Any exception is
 * logged and yields an empty string.
 */
using System;
using System.Linq;
using DeviceId;
using DeviceId.Encoders;
using DeviceId.Formatters;
using Microsoft.Extensions.Logging;
using Liberation.OS;

namespace LorbeRel.Infrastructure.DeviceKeys;

internal class DeviceFingerprintGenerator : IDeviceFingerprintGenerator
{
    private readonly IOsInfoRetriever _osInfoRetriever;
    private readonly ILogger<DeviceFingerprintGenerator> _logger;

    public DeviceFingerprintGenerator(IOsInfoRetriever osInfoRetriever, ILogger<DeviceFingerprintGenerator> logger)
    {
        _osInfoRetriever = osInfoRetriever;
        _logger = logger;
    }

    public string GenerateHardwareFingerprint()
    {
        try
        {
            string hardwareFingerprint = new DeviceIdBuilder()
                .OnWindows(windows => windows
                    .AddMachineGuid())
                .ToString();

            // A candidate is accepted only when it is non-blank and every character is ASCII;
            // otherwise the next source is tried.
            if (!string.IsNullOrWhiteSpace(hardwareFingerprint) && hardwareFingerprint.All(char.IsAscii))
            {
                return hardwareFingerprint;
            }

            if (_osInfoRetriever.TryGetMachineGuid(out hardwareFingerprint) &&
                hardwareFingerprint.All(char.IsAscii))
            {
                return hardwareFingerprint;
            }

            // Format "N" gives 32 hex digits with no hyphens, and this value differs on every
            // call.
            return Guid.NewGuid().ToString("N");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to generate device hardware fingerprint from hardware components.");
        }

        // Reached only after an exception was caught and logged.
        return string.Empty;
    }

}
