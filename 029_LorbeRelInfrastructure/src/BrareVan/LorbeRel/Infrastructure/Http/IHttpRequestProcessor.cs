using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http;

/// <summary>
/// Sends API requests through the resilient HTTP pipeline.
/// </summary>
public interface IHttpRequestProcessor
{
    Task<HttpRequestResult> Execute(HttpRequestCommand command, CancellationToken ct = default);

    Task<HttpRequestResult<T>> Execute<T>(HttpRequestCommand command, CancellationToken ct = default);

    /// <summary>
    /// Sends the request with the execution policy (retries, fallbacks) of the current context.
    /// </summary>
    Task<HttpRequestResult> RequestWithExecutionPolicyInContext(HttpRequestCommand command, CancellationToken ct = default);
}
