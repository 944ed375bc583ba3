/*
 * Passes one unhandled exception to every injected handler, in the order the container enumerates
 * them. Handlers are called directly, so a throw from one skips the rest and reaches the caller.
 */
using System.Collections.Generic;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;

namespace LorbeRel.Startup.Exceptions;

public class UnhandledExceptionProcessor
{
    private readonly IEnumerable<IUnhandledExceptionHandler> _handlers;

    public UnhandledExceptionProcessor(IEnumerable<IUnhandledExceptionHandler> handlers)
    {
        _handlers = handlers;
    }

    public void Process(UnhandledExceptionArgs exceptionArgs)
    {
        foreach (var handler in _handlers)
        {
            handler.Handle(exceptionArgs);
        }
    }
}
