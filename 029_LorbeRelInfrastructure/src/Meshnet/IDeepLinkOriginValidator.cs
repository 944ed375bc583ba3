/*
 * Declares asynchronously signing a query string and checking a query's signature.
 */
#nullable enable
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Meshnet;

public interface IDeepLinkOriginValidator
{
    Task<string> AddSignature(string query);
    Task<bool> ValidateSignature(string query);
}
