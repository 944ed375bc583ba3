/*
 * Joins the ordered handler chains to the resolved IStartupViewHandler instances. The constructor
 * indexes the instances by runtime type, then walks every chain, success and error branches
 * included, giving each node its instance and a logger. Construction throws if any node's type has
 * no instance, so the Handlers of a built provider are ready to Execute.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

internal class HandlerProvider : IHandlerProvider
{
    private readonly IStartupViewHandlersOrdered _handlersOrdered;
    private readonly ILoggerFactory _loggerFactory;

    public HandlerProvider(
        IEnumerable<IStartupViewHandler> handlerInstances,
        IStartupViewHandlersOrdered handlersOrdered,
        ILoggerFactory loggerFactory)
    {
        _handlersOrdered = handlersOrdered;
        _loggerFactory = loggerFactory;

        var handlerInstanceDictionary = new Dictionary<Type, IStartupViewHandler>();
        foreach (var handlerInstance in handlerInstances)
        {
            // Keyed by concrete runtime type to match HandlerType; if two instances share a type,
            // the later one wins.
            handlerInstanceDictionary[handlerInstance.GetType()] = handlerInstance;
        }

        foreach (var orderedHandler in _handlersOrdered.Handlers)
        {
            SetInstance(orderedHandler, handlerInstanceDictionary);
        }
    }

    private void SetInstance(
        Handler handler,
        IDictionary<Type, IStartupViewHandler> handlerInstances)
    {
        if (handler == null)
        {
            return;
        }

        if (!handlerInstances.TryGetValue(handler.HandlerType, out var instance))
        {
            throw new ArgumentNullException("Cannot find instance for " + handler.HandlerType.Name);
        }

        handler.SetInstance(instance);
        handler.SetLogger(_loggerFactory.CreateLogger<Handler>());
        SetInstance(handler.SuccessHandler, handlerInstances);
        SetInstance(handler.ErrorHandler, handlerInstances);
    }

    public IEnumerable<IHandler> Handlers => _handlersOrdered.Handlers;
}
