// Stand-in: the channel over which the service shares its named states with the app is not
// rebuilt here. This registry holds the states of this process only: what the app's own parts set
// (for example "user!.context") reaches the subscribers in the app, and a state the service would
// publish ("vpn.service.lifetime", "pid!.svc") stays unset until something sets it. Values set with
// persist are kept like the others, for the life of the process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.States;

#nullable enable
/// <summary>
/// Named string states of the app; a subscriber of a key is called each time its value changes.
/// </summary>
public sealed class StateRegistry : IStateRegistry
{
    private readonly ConcurrentDictionary<string, string> _values = new(StringComparer.Ordinal);
    private readonly Dictionary<string, List<Func<string, Task>>> _handlers = new(StringComparer.Ordinal);
    private readonly object _handlersLock = new();
    private readonly ILogger<StateRegistry> _logger;

    public StateRegistry(ILogger<StateRegistry> logger)
    {
        _logger = logger;
    }

    public string? Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

    public void Set(string key, string value, bool persist = false)
    {
        value ??= string.Empty;
        string? previous = Get(key);
        _values[key] = value;
        if (previous == value)
        {
            return;
        }

        Func<string, Task>[] handlers;
        lock (_handlersLock)
        {
            handlers = _handlers.TryGetValue(key, out var list) ? list.ToArray() : Array.Empty<Func<string, Task>>();
        }

        // Handlers run without blocking the setter; a failing handler is logged and does not stop
        // the others.
        foreach (var handler in handlers)
        {
            _ = Notify(key, value, handler);
        }
    }

    public void Subscribe(string key, Func<string, Task> handler)
    {
        lock (_handlersLock)
        {
            if (!_handlers.TryGetValue(key, out var list))
            {
                list = new List<Func<string, Task>>();
                _handlers[key] = list;
            }

            list.Add(handler);
        }
    }

    public void Unsubscribe(string key, Func<string, Task> handler)
    {
        lock (_handlersLock)
        {
            if (_handlers.TryGetValue(key, out var list))
            {
                list.Remove(handler);
            }
        }
    }

    private async Task Notify(string key, string value, Func<string, Task> handler)
    {
        try
        {
            await Task.Run(() => handler(value)).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "State handler for {Key} failed", key);
        }
    }
}
#nullable restore
