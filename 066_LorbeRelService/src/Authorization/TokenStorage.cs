/*
 * Implements ITokenStorage for the service, but both GetToken and SetToken throw
 * NotSupportedException instead of returning or storing a Token.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Security.Contracts.Models;
using System.Threading.Tasks;

namespace LorbeRel.Service.Authorization;

internal class TokenStorage : ITokenStorage
{
    public Task<Token> GetToken()
    {
        throw new System.NotSupportedException("TODO WVPN-8862");
    }

    public Task SetToken(Token token)
    {
        throw new System.NotSupportedException("TODO WVPN-8862");
    }
}
