using Caliburn.Micro;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// Dims the shell behind a view model until it is deactivated.
/// </summary>
public interface IOverlay
{
    Task Activate(Screen owner);

    Task Deactivate();
}
