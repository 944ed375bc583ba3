using Caliburn.Micro;

namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// Dims the shell behind a view model until it is deactivated.
/// </summary>
public interface IOverlay
{
    void Activate(Screen owner);

    void Deactivate();
}
