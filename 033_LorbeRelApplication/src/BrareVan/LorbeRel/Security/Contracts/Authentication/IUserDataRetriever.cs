using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

/// <summary>
/// Fetches the signed-in account (with its subscriptions) from the API.
/// </summary>
public interface IUserDataRetriever
{
    Task<CurrentUserResult> GetCurrentUser(CancellationToken ct);
}
