/*
 * An asynchronous pair of Wait and Release for application readiness.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Application;

public interface IAppReadyWaiter
{
    Task Wait();
    Task Release();
}
