// Stand-in for the pipe query transport (no part builds one): no app answers here, so every query fails
// as a refused pipe connection does.
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;

namespace ThreatProtectionService.Platform
{
    public class UnconnectedQuerySource : IQuerySource
    {
        private static PipeException Refused() => new PipeConnectRefusedException("No app pipe is connected");

        public Task<TResult> Query<TQuery, TResult>(TQuery query, Func<PipeError, Exception> toException, CancellationToken ct) =>
            Task.FromException<TResult>(toException(new PipeError(Refused(), null, PipeAvailability.Unavailable)));

        public Task<TResult> Query<TQuery, TResult>(TQuery query, CancellationToken cancellationToken = default) =>
            Task.FromException<TResult>(Refused());

        public Task<TResult> Query<TQuery, TResult>(TQuery query, QueryOptions options, CancellationToken ct) =>
            Task.FromException<TResult>(Refused());

        public Task<TResult> Query<TResult>(IQueryRequest<TResult> query, CancellationToken ct = default) =>
            Task.FromException<TResult>(Refused());
    }
}
