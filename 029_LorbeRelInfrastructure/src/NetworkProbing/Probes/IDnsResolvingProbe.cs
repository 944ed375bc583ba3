namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Resolves the API host names and records how long that took.
/// </summary>
public interface IDnsResolvingProbe : IProbe
{
}
