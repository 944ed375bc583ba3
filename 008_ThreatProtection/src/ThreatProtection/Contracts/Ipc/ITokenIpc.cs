using System.Threading;
using System.Threading.Tasks;

namespace ThreatProtection.Contracts.Ipc
{
    /// <summary>
    /// Served by the app: gives the service a valid access token, or an empty string when it has none.
    /// </summary>
    public interface ITokenIpc
    {
        Task<string> GetAccessToken(CancellationToken ct);
    }
}
