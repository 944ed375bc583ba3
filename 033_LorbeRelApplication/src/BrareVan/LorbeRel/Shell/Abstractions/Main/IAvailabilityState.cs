namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

public interface IAvailabilityState
{
    bool IsAvailable { get; }
}
