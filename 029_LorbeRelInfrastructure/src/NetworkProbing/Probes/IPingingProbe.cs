namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Pings the probe targets.
/// </summary>
public interface IPingingProbe : IProbe
{
}
