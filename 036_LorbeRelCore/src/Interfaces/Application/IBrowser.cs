/*
 * Opens URLs; Open reports success as a bool, OpenTrustedUrl returns nothing.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Application;

public interface IBrowser
{
    Task<bool> Open(string url);

    Task OpenTrustedUrl(string url);
}
