using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Updater;

/// <summary>
/// The app's side of the background update service: opens the session and asks for update checks.
/// </summary>
public interface IUpdateServiceClientFacade
{
    Task Initialize();

    Task<bool> CheckForUpdates();

    Task<bool> CheckForUpdates(string channel);
}
