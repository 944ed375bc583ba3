using System;
using System.Threading.Tasks;

namespace Flare.Net.Internals
{
    /// <summary>
    /// Defines methods used to download update setup.
    /// </summary>
    public interface ISetupDownloader
    {
        /// <summary>
        /// Download update setup at specified location.
        /// </summary>
        /// <param name="url">Url to the update.</param>
        /// <param name="setupFilePath">Path specifying where the file should be located.</param>
        Task DownloadAsync(Uri url, string setupFilePath);
    }
}
