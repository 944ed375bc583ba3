/*
 * Declares an awaitable wait for network recovery that returns a bool and can be cancelled
 * separately.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login
{
    public interface INoNetRecoveryWaiter
    {
        Task<bool> WaitForRecovery(CancellationToken ct);

        void Cancel();
    }
}
