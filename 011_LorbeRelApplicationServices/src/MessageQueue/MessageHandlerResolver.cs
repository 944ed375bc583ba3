/*
 * Finds the handler objects for a queued event. It builds the closed IHandleMessage type from the
 * event's stored type name, then tests every cached concrete type that implements the open
 * generic. For each matching type it looks for an instance in order. First it tries resolving the
 * concrete type directly from the container. Next it scans the container's collections for each of
 * the type's interfaces. Otherwise it constructs the type itself, filling the constructor
 * arguments from the container. A disposed container makes a candidate yield null, which is
 * filtered out.
 */
using System.Reflection;
using MediatR;
using Microsoft.Extensions.Logging;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.Services.MessageQueue;

public class MessageHandlerResolver : IMessageHandlerResolver
{
    private readonly IContainerResolver _containerResolver;
    private readonly ILogger<MessageHandlerResolver> _logger;

    /// <summary>
    /// Static, so the scan for implementing types runs once and is shared by every resolver
    /// instance.
    /// </summary>
    private static readonly IEnumerable<Type> _concreteHandlerTypes
        = AssemblyTypeCache.GetTypesImplementingGeneric(typeof(IHandleMessage<>));

    public MessageHandlerResolver(IContainerResolver containerResolver, ILogger<MessageHandlerResolver> logger)
    {
        _containerResolver = containerResolver;
        _logger = logger;
    }

    public IEnumerable<object> Resolve(Event @event)
    {
        // If Type.GetType cannot load MessageType it returns null, and MakeGenericType then throws
        // instead of returning an empty result.
        var eventType = Type.GetType(@event.MessageType)!;
        var handlerType = typeof(IHandleMessage<>).MakeGenericType(eventType);

        // ToList forces all resolution to happen here rather than when the caller enumerates the
        // result.
        return _concreteHandlerTypes
            .Select(concreteHandlerInstanceType => SafeResolve(concreteHandlerInstanceType, handlerType))
            .Where(resolved => resolved is not null)
            .ToList()!;
    }

    private object? SafeResolve(Type concreteHandlerInstanceType, Type handlerType)
    {
        try
        {
            return Resolve(concreteHandlerInstanceType, handlerType);
        }
        catch (ObjectDisposedException)
        {
            // Only disposal is absorbed; other exceptions, such as the ArgumentException from
            // CreateInstance, propagate out of Resolve.
            _logger.LogWarning("Container disposed, returning empty for {Event}", handlerType);
            return null;
        }
    }

    private object? Resolve(Type concreteHandlerInstanceType, Type handlerType)
    {
        var interfaceTypes = concreteHandlerInstanceType.GetInterfaces();

        // A type implementing both IHandleMessage<A> and IHandleMessage<B> passes this check for
        // an event of type B and is skipped for any other event type.
        if (!interfaceTypes.Contains(handlerType))
        {
            return null;
        }

        var exactMatch = _containerResolver.ResolveOptional(concreteHandlerInstanceType);
        if (exactMatch is not null)
        {
            return exactMatch;
        }

        // Matches on the exact runtime type, so a registered instance of a subclass of the
        // concrete type is not returned.
        foreach (var interfaceType in interfaceTypes)
        {
            var allHandlers = _containerResolver.ResolveOptionalCollection(interfaceType);
            foreach (var handler in allHandlers!)
            {
                if (handler.GetType() == concreteHandlerInstanceType)
                {
                    return handler;
                }
            }
        }

        return CreateInstance(concreteHandlerInstanceType);
    }

    private object CreateInstance(Type type)
    {
        // Takes the first public instance constructor that reflection returns and ignores any
        // others.
        var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                              .FirstOrDefault();
        if (constructor is null)
        {
            throw new ArgumentException($"Cannot create instance of {type.Name}, error resolving constructor");
        }

        var parameters = GetConstructorParameters(type, constructor);
        return constructor.Invoke(parameters.ToArray());
    }

    /// <summary>
    /// Lazily yields arguments, so an unresolvable parameter throws only when CreateInstance calls
    /// ToArray.
    /// </summary>
    private IEnumerable<object> GetConstructorParameters(Type type, ConstructorInfo constructor)
    {
        foreach (var parameter in constructor.GetParameters())
        {
            var parameterInstance = _containerResolver.ResolveOptional(parameter.ParameterType);
            if (parameterInstance is null)
            {
                throw new ArgumentException($"Cannot create instance of {type.Name}, error resolving parameter {parameter.ParameterType.Name}");
            }

            yield return parameterInstance;
        }
    }
}
