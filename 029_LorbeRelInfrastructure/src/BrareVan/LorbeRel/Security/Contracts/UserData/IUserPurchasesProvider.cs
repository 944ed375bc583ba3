/*
 * Contract for fetching the user's purchases, cancellable through the token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.UserData;

public interface IUserPurchasesProvider
{
    Task<UserPurchasesResult> GetUserPurchases(CancellationToken ct);
}
