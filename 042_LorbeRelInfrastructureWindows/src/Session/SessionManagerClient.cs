/*
 * Wraps the session queries sent over the pub/sub query channel so callers get either a session id
 * or a pair of session values. The constructor registers deferred continuations for the four query
 * types this class sends, before any query goes out. Each method sends one query. On PipeException
 * it logs the error and returns an empty value: Guid.Empty for a single id, or SessionValues built
 * from two Guid.Empty values. Callers therefore cannot tell a failure from an empty session by the
 * result alone.
 */
using Melranex.Communication.Pipes;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Session;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Windows.Session
{
    public class SessionManagerClient : ISessionManagerClient
    {
        private readonly Melranex.Communication.Pipes.PubSub.IQuery _query;
        private readonly ILogger<SessionManagerClient> _logger;

        public SessionManagerClient(Melranex.Communication.Pipes.PubSub.IQuery query, ILogger<SessionManagerClient> logger)
        {
            _query = query;
            _logger = logger;
            // The Try form is called once for each query type and result pair that the methods
            // below send.
            _query.TryRegisterDeferredContinuationOf<SessionGuidGenerated, Guid>();
            _query.TryRegisterDeferredContinuationOf<SessionGuidCurrent, Guid>();
            _query.TryRegisterDeferredContinuationOf<SessionReset, SessionValues>();
            _query.TryRegisterDeferredContinuationOf<SessionGetValues, SessionValues>();
        }

        [Obsolete("Use SessionReset query to generate session guid")]
        public async Task<Guid> GenerateGuid(bool isConnection = false)
        {
            try
            {
                // The flag is passed through unchanged in the query; a failure yields Guid.Empty.
                return await _query.Query<SessionGuidGenerated, Guid>(new(isConnection)).ConfigureAwait(false);
            }
            catch (PipeException ex)
            {
                _logger.LogError(ex, "Failed to generate session guid");
                return default;
            }
        }

        public async Task<Guid> GetSession(bool isConnection = false)
        {
            try
            {
                return await _query.Query<SessionGuidCurrent, Guid>(new(isConnection)).ConfigureAwait(false);
            }
            catch (PipeException ex)
            {
                _logger.LogError(ex, "Failed to get session guid");
                return default;
            }
        }

        /// <summary>
        /// The two flags map by position onto SessionReset.IsConnection and
        /// SessionReset.IsConnectionFlow.
        /// </summary>
        public async Task<SessionValues> ResetValues(bool resetConnectionId = false, bool resetConnectionFlowId = false)
        {
            try
            {
                return await _query.Query<SessionReset, SessionValues>(new(resetConnectionId, resetConnectionFlowId)).ConfigureAwait(false);
            }
            catch (PipeException ex)
            {
                _logger.LogError(ex, "Failed to get session guid");
                return new(Guid.Empty, Guid.Empty);
            }
        }

        public async Task<SessionValues> GetValues()
        {
            try
            {
                // The query is sent with the default value of SessionGetValues as its key.
                return await _query.Query<SessionGetValues, SessionValues>(default).ConfigureAwait(false);
            }
            catch (PipeException ex)
            {
                _logger.LogError(ex, "Failed SessionManagerClient GetFullValues");
                return new(Guid.Empty, Guid.Empty);
            }
        }
    }
}
