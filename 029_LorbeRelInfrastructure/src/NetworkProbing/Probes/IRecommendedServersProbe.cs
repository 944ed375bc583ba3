namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Fetches recommended servers and records the outcome.
/// </summary>
public interface IRecommendedServersProbe : IProbe
{
}
