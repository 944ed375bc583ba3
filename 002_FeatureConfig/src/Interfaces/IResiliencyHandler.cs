/*
 * Contract for an HTTP GET that returns the response body as text, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Interfaces
{
    public interface IResiliencyHandler
    {
        Task<string> GetAsync(string url, CancellationToken cancellationToken);
    }
}
