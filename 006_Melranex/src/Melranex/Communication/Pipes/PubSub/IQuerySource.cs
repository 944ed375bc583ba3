using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Asks a query of whoever handles it. A failure throws the exception toException makes
    /// from the PipeError; without toException it throws the PipeError's LastException.
    /// </summary>
    public interface IQuerySource
    {
        Task<TResult> Query<TQuery, TResult>(TQuery query, Func<PipeError, Exception> toException, CancellationToken ct);

        Task<TResult> Query<TQuery, TResult>(TQuery query, CancellationToken cancellationToken = default);

        Task<TResult> Query<TQuery, TResult>(TQuery query, QueryOptions options, CancellationToken ct);

        Task<TResult> Query<TResult>(IQueryRequest<TResult> query, CancellationToken ct = default);
    }
}
