/*
 * Records an exception and returns a count asynchronously.
 */
namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface ICrashCounter
{
    Task<int> RegisterException(Exception ex);
}
