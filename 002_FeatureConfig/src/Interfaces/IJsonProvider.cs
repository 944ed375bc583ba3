/*
 * Contract for fetching a named JSON document and a hash of it, asynchronously and with
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Interfaces
{
    public interface IJsonProvider
    {
        Task<string> GetJson(string jsonName, CancellationToken ct);
        Task<string> GetHash(string jsonName, CancellationToken ct);
    }
}
