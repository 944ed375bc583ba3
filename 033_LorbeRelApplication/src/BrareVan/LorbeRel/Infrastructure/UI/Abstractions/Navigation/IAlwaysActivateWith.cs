using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

/// <summary>
/// A screen that is handed its activation arguments on every activation.
/// </summary>
public interface IAlwaysActivateWith<in T>
{
    Task OnActivateWith(T args);
}
