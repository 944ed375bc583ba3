using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Handles commands of a type; one handler per command type.
    /// </summary>
    public interface ICommandTarget
    {
        void Add<TCommand>(Func<TCommand, CancellationToken, Task> handler);

        void Remove<TCommand>();
    }
}
