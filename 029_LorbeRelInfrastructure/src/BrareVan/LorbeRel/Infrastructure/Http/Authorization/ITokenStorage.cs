/*
 * Contract for reading and replacing the stored token.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

public interface ITokenStorage
{
    Task<Token> GetToken();

    Task SetToken(Token token);
}
