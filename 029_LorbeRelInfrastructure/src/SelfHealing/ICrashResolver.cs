/*
 * Contract for attempting recovery from an exception, handled or not.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.SelfHealing;

public interface ICrashResolver
{
    public Task TryToResolveException(System.Exception exception, bool isHandled);
}
