namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Checks that the device clock is in sync.
/// </summary>
public interface IDeviceTimeSyncProbe : IProbe
{
}
