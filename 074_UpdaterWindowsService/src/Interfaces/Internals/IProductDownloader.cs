/*
 * Contract for downloading one pending product, reporting success as a bool.
 */
using System.Threading.Tasks;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces.Internals
{
    internal interface IProductDownloader
    {
        Task<bool> Download(ProductToInstall product);
    }
}
