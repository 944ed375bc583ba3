using System.Threading.Tasks;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>
    /// Installs a queued product from its downloaded setup.
    /// </summary>
    internal interface IProductInstaller
    {
        Task<bool> Install(ProductToInstall product);
    }
}
