using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession;

public interface IUserDataSynchronizer
{
    /// <summary>
    /// Re-authorizes and refreshes the account data; false when that fails.
    /// </summary>
    Task<bool> TryAuthenticate(CancellationToken ct = default);
}
