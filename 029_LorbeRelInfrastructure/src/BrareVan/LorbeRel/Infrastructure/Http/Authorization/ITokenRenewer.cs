/*
 * Contract for getting a renewed token from an existing one through a request processor.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

public interface ITokenRenewer
{
    Task<Token> GetRenewed(Token token, IHttpRequestProcessor httpRequestProcessor, CancellationToken ct);
}
