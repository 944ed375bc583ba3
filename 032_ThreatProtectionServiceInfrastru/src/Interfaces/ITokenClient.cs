using System.Threading;
using System.Threading.Tasks;
using ThreatProtectionService.Infrastructure.Token;

namespace ThreatProtectionService.Infrastructure.Interfaces;

public interface ITokenClient
{
    /// <summary>
    /// Gets an access token
    /// </summary>
    /// <param name="forceRenewal">Indicates whether to force renewal</param>
    /// <returns>The token query result</returns>
    Task<AppTokenQueryResult> GetAccessToken(bool forceRenewal, CancellationToken ct);

}
