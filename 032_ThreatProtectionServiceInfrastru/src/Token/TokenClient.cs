using System.Diagnostics;
using Melranex.Communication.Pipes.PubSub;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Token;

/// <summary>
/// Resolves the access token by querying the main application over a pipe.
/// </summary>
public class TokenClient : ITokenClient
{
    private readonly IQuerySource _query;

    public TokenClient(IQuerySource query)
    {
        _query = query;
    }

    /// <summary>
    /// Pipe and unexpected failures become outcomes, not exceptions; only cancellation of ct is
    /// thrown.
    /// </summary>
    public async Task<AppTokenQueryResult> GetAccessToken(bool forceRenewal, CancellationToken ct)
    {
        var watch = Stopwatch.StartNew();

        try
        {
            var token = await _query
                .Query<GetAccessToken, string>(
                    new GetAccessToken { ForceRenewal = forceRenewal },
                    TokenQueryException.FromPipeError,
                    ct)
                .ConfigureAwait(false);

            // An empty reply is returned as an outcome the caller can act on rather than a thrown exception.
            return string.IsNullOrEmpty(token)
                ? Failed(AppTokenQueryOutcome.EmptyToken, watch, failure: null)
                : new AppTokenQueryResult(AppTokenQueryOutcome.Delivered, token, watch.Elapsed, Failure: null);
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // The caller abandoned the attempt; propagate the cancellation unchanged.
            throw;
        }
        catch (TokenQueryException pipeFailure)
        {
            // A failure raised after ct was cancelled is surfaced as cancellation, not as a pipe
            // outcome.
            ct.ThrowIfCancellationRequested();
            return Failed(pipeFailure.Outcome, watch, pipeFailure);
        }
        catch (Exception unexpected)
        {
            ct.ThrowIfCancellationRequested();
            return Failed(AppTokenQueryOutcome.Unexpected, watch, unexpected);
        }
    }

    /// <summary>
    /// Elapsed is read when the result is built, so it covers the whole attempt including the
    /// failure.
    /// </summary>
    private static AppTokenQueryResult Failed(AppTokenQueryOutcome outcome, Stopwatch watch, Exception? failure) =>
        new(outcome, Token: null, watch.Elapsed, failure);
}
