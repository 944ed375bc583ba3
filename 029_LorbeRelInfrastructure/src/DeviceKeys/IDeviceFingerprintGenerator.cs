/*
 * Internal contract that produces a hardware fingerprint string synchronously.
 */
namespace LorbeRel.Infrastructure.DeviceKeys;

internal interface IDeviceFingerprintGenerator
{
    string GenerateHardwareFingerprint();
}
