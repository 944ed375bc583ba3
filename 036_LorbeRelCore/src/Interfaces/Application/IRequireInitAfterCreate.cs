/*
 * Contract for objects that need an asynchronous, cancellable start after construction.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Application;

public interface IRequireInitAfterCreate
{
    Task Start(CancellationToken ct);
}
