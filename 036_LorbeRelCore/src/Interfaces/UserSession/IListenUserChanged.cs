/*
 * Contract for components told asynchronously about a user change, each exposing an integer update
 * priority.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.UserSession;

public interface IListenUserChanged
{
    Task OnUserChangedAsync(User user);
    int OnUserChangedUpdatePriority { get; }
}
