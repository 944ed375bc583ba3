/*
 * App event hook called with the new User on a user change, and it can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IOnUserChange : IAppEvent
    {
        Task OnUserChanged(User user, CancellationToken cancellationToken);
    }
}
