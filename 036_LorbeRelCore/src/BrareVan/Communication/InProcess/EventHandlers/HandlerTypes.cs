using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.Communication.InProcess.EventHandlers;

/// <summary>
/// Which handler interfaces a class implements, and for which event types.
/// </summary>
public static class HandlerTypes
{
    public const string ScannedMetadataKey = "InProcess.ScannedHandler";

    private static readonly Type[] Resolved = { typeof(IEventHandler<>), typeof(IUiEventHandler<>) };
    private static readonly Type[] Subscribed = { typeof(ISubscribedEventHandler<>), typeof(ISubscribedUiEventHandler<>) };

    public static bool IsResolvedHandler(Type type) => Closed(type, Resolved).Any();

    public static bool IsSubscribedHandler(Type type) => Closed(type, Subscribed).Any();

    /// <summary>
    /// True when the class handles an event of <paramref name="eventType"/> through a resolved
    /// handler interface.
    /// </summary>
    public static bool HandlesResolved(Type type, Type eventType) =>
        Closed(type, Resolved).Any(i => i.GetGenericArguments()[0].IsAssignableFrom(eventType));

    private static IEnumerable<Type> Closed(Type type, Type[] openInterfaces) =>
        type.GetInterfaces().Where(i => i.IsGenericType && openInterfaces.Contains(i.GetGenericTypeDefinition()));
}
