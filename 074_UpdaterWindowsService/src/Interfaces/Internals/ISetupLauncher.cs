using System.Threading.Tasks;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>
    /// Launches the stored setup of a queued product.
    /// </summary>
    public interface ISetupLauncher
    {
        Task<bool> LaunchSetup(ProductToInstall product);
    }
}
