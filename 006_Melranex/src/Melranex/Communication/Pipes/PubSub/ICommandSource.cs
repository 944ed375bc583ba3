using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Sends a command to whoever handles it; a failure throws as IQuerySource does.
    /// </summary>
    public interface ICommandSource
    {
        Task Command<TCommand>(TCommand command, Func<PipeError, Exception> toException, CancellationToken ct);

        Task Command<TCommand>(TCommand command, CancellationToken ct = default);
    }
}
