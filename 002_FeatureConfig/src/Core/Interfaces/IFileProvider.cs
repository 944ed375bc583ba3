using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Core.Interfaces
{
    public interface IFileProvider
    {
        /// <summary>
        /// Loads a configuration file by name and yields its contents as text.
        /// </summary>
        Task<string> GetAsync(string fileName, CancellationToken ct);
    }
}
