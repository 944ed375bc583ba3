/*
 * Helpers over IStateRegistry, which holds values as strings: typed values are written through
 * ToString, and enums are read back by a case-insensitive parse. AutoSubscribe returns a
 * disposable that removes exactly the handler instances it added, so that disposable must be kept
 * for as long as the subscriptions should live.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

public static class StateRegistryExtensions
{
    /// <summary>
    /// Any value that fails to parse, including null or empty, gives defaultValue; case is ignored,
    /// and a numeric string parses even with no matching member.
    /// </summary>
    public static T GetEnumValue<T>(this IStateRegistry registry, string key, T defaultValue) where T : struct, Enum =>
        Enum.TryParse(registry.Get(key), true, out T value) ? value : defaultValue;

    /// <summary>
    /// A null value is stored as an empty string, which GetEnumValue reads back as its default.
    /// </summary>
    public static void SetValue<T>(this IStateRegistry registry, string key, T value, bool persist = false) =>
        registry.Set(key, value?.ToString() ?? string.Empty, persist);

    public static void Set(this IStateRegistry registry, string key, bool value, bool persist = false) =>
        registry.Set(key, value.ToString(), persist);

    /// <summary>
    /// Subscribes every <see cref="StateEventAttribute"/> method of <paramref name="subscriber"/>;
    /// disposing the result unsubscribes them all.
    /// </summary>
    public static IDisposable AutoSubscribe(this IStateRegistry registry, object subscriber)
    {
        var subscriptions = new List<(string Key, Func<string, Task> Handler)>();
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MethodInfo method in subscriber.GetType().GetMethods(flags))
        {
            var attribute = method.GetCustomAttribute<StateEventAttribute>();
            if (attribute is null)
            {
                continue;
            }

            foreach (string key in attribute.Keys)
            {
                string stateKey = key;
                // The invoked method receives the key, not the new value, so it must take one
                // string parameter; a return that is not a Task counts as finished.
                Func<string, Task> handler = _ => method.Invoke(subscriber, new object?[] { stateKey }) as Task ?? Task.CompletedTask;
                registry.Subscribe(stateKey, handler);
                subscriptions.Add((stateKey, handler));
            }
        }

        return new Subscriptions(registry, subscriptions);
    }

    private sealed class Subscriptions(IStateRegistry registry, List<(string Key, Func<string, Task> Handler)> items) : IDisposable
    {
        public void Dispose()
        {
            foreach (var (key, handler) in items)
            {
                registry.Unsubscribe(key, handler);
            }

            // Clearing the list makes a second Dispose do nothing.
            items.Clear();
        }
    }
}
