/*
 * Satisfies the ITokenRenewer contract, but any call to GetRenewed ends in a NotSupportedException
 * instead of returning a token.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.Authorization
{
    internal class TokenRenewer : ITokenRenewer
    {
        public Task<Token> GetRenewed(Token token, IHttpRequestProcessor httpRequestProcessor, CancellationToken ct)
        {
            throw new NotSupportedException("TODO WVPN-8862");
        }
    }
}
