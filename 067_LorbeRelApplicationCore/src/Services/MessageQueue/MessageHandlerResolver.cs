/*
 * Finds handler instances for an event by scanning a static, once-computed list of types that
 * implement IHandleMessage<>. It keeps only the types whose interfaces include IHandleMessage of
 * the event's type. Each matching type is taken from the container as itself, or else by searching
 * the container's collections for each of its interfaces. Failing both, it is constructed with
 * container-resolved constructor arguments. A disposed container turns a lookup into null, which
 * Resolve filters out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.MessageQueue;

public class MessageHandlerResolver : IMessageHandlerResolver
{
    private static readonly ILog _log = LogProvider.GetCurrentClassLogger();

    private readonly IContainerResolver _containerResolver;
    /// <summary>
    /// Computed once, when the class is first used, and shared by all instances.
    /// </summary>
    private static readonly IEnumerable<Type> _concreteHandlerTypes = AssemblyTypeCache.GetTypesImplementingGeneric(typeof(IHandleMessage<>));

    public MessageHandlerResolver(IContainerResolver containerResolver)
    {
        _containerResolver = containerResolver;
    }

    public IEnumerable<object> Resolve(Event @event)
    {
        // MessageType must hold a type name that Type.GetType can load; the closed handler
        // interface is built from that type.
        var eventType = Type.GetType(@event.MessageType);

        var handlerType = typeof(IHandleMessage<>).MakeGenericType(eventType);

        var handlers = _concreteHandlerTypes
            .Select(concreteHandlerInstanceType => SafeResolve(concreteHandlerInstanceType, handlerType))
            .Where(resolved => resolved != null)
            .ToList();

        return handlers;
    }

    private object SafeResolve(Type concreteHandlerInstanceType, Type handlerType)
    {
        try
        {
            return Resolve(concreteHandlerInstanceType, handlerType);
        }
        catch (ObjectDisposedException)
        {
            _log.Warn("Container disposed, returning empty for {event}", handlerType);

            return null;
        }
    }

    private object Resolve(Type concreteHandlerInstanceType, Type handlerType)
    {
        var interfaces = concreteHandlerInstanceType.GetInterfaces().ToArray();

        // Uses an exact type comparison, so a handler for a base event type does not match a
        // derived event: IHandleMessage<Base> and IHandleMessage<Derived> are different closed
        // types.
        if (!interfaces.Contains(handlerType))
        {
            return null;
        }

        var concrete = _containerResolver.ResolveOptional(concreteHandlerInstanceType);

        if (concrete != null)
        {
            return concrete;
        }

        foreach (var type in interfaces)
        {
            // Searches every interface of the type, not only the handler interface, and returns
            // the first registered implementation whose runtime type is exactly the concrete
            // handler type.
            var implementations = _containerResolver.ResolveOptionalCollection(type);

            foreach (var implementation in implementations)
            {
                if (implementation.GetType() == concreteHandlerInstanceType)
                {
                    return implementation;
                }
            }
        }

        // Reached only when the container knows the type neither directly nor through any
        // collection.
        return CreateInstance(concreteHandlerInstanceType);
    }

    private object CreateInstance(Type type)
    {
        var constructor = type.GetConstructors()
            .FirstOrDefault(c => c.IsPublic);

        if (constructor == null)
        {
            throw new ArgumentException($"Cannot create instance of {type.Name}, error resolving constructor");
        }

        var ctorParameters = GetConstructorParameters(type, constructor);

        return constructor.Invoke(ctorParameters.ToArray());
    }

    private IEnumerable<object> GetConstructorParameters(Type type, System.Reflection.ConstructorInfo constructor)
    {
        foreach (var parameter in constructor.GetParameters())
        {
            // Every parameter must resolve. The sequence is lazy, so the ArgumentException
            // surfaces inside ToArray in CreateInstance. SafeResolve catches only
            // ObjectDisposedException, so this exception propagates out of Resolve.
            var instance = _containerResolver.ResolveOptional(parameter.ParameterType);

            if (instance == null)
            {
                throw new ArgumentException(
                    $"Cannot create instance of {type.Name}, error resolving parameter {parameter.ParameterType.Name}");
            }

            yield return instance;
        }
    }
}
