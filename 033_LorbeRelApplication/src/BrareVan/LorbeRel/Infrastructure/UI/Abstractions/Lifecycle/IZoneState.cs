namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

/// <summary>
/// A view model that hands its zone a state object the zone binds to.
/// </summary>
public interface IZoneState<out T>
{
    T ViewState { get; }
}
