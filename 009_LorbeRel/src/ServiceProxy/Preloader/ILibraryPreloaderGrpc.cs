/*
 * Declares a contract whose only member asynchronously produces a string.
 */
namespace LorbeRel.ServiceProxy.Preloader;

using System.Threading.Tasks;

public interface ILibraryPreloaderGrpc
{
    Task<string> GetPreloadingStats();
}
