namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;

/// <summary>
/// A view that can hide itself from its zone.
/// </summary>
public interface IAvailabilityState
{
    bool IsAvailable { get; }
}
