/*
 * Implemented by components that must be given an exchange token string.
 */
namespace LorbeRel.Core.Interfaces.Authentication
{
    public interface IRequireExchangeToken
    {
        void SetExchangeToken(string token);
    }
}
