/*
 * Forwards one exception to every registered resolver at once and waits for all of them,
 * discarding their Boolean results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.SelfHealing;

public class CrashResolver : ICrashResolver
{
    private readonly IEnumerable<IExceptionResolver> _exceptionResolvers;

    public CrashResolver(IEnumerable<IExceptionResolver> exceptionResolvers)
    {
        _exceptionResolvers = exceptionResolvers;
    }

    public async Task TryToResolveException(System.Exception exception, bool isHandled)
    {
        // With no resolvers this completes immediately; if resolvers throw, the await rethrows
        // only after every task has finished.
        await Task.WhenAll(_exceptionResolvers.Select(
            x => x.Resolve(exception, isHandled)));
    }
}
