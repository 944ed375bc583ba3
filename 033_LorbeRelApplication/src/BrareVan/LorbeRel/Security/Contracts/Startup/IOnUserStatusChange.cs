using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Startup;

/// <summary>
/// Told when the signed-in account's status (its subscriptions) changes.
/// </summary>
public interface IOnUserStatusChange
{
    Task OnUserStatusChanged(User user, CancellationToken cancellationToken);
}
