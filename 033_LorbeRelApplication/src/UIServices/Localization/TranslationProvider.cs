/*
 * Runs registered handlers whenever the singleton translation manager raises a language change,
 * without keeping the handlers' targets alive. Handlers are grouped by target object in a
 * ConditionalWeakTable, while _keys holds weak references to those targets so they can be walked
 * on each event. When a target is collected, its WeakWrapper's finalizer removes the matching key.
 * ReceiveWeakEvent also removes keys whose target is dead or has no wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Localization;

public sealed class TranslationProvider : ITranslationProvider, IWeakEventListener, IDisposable
{
    private readonly TranslationManager _translationManager;
    private readonly ConditionalWeakTable<object, WeakWrapper> _subscriptions = [];
    /// <summary>
    /// WeakReference compares by identity, so a key can be removed only through the same reference
    /// object; the wrapper's callback captures that object, and StopExecutingOnLanguageChanged
    /// finds it by target. The dictionary is concurrent because the finalizer removes keys on the
    /// finalizer thread.
    /// </summary>
    private readonly ConcurrentDictionary<WeakReference, byte> _keys = [];

    public int Count => _keys.Count;

    public TranslationProvider()
    {
        _translationManager = TranslationManagerProvider.GetSingletonManager();
        LanguageChangedEventManager.AddListener(_translationManager, this);
    }

    public void ExecuteOnLanguageChanged(EventHandler handler)
    {
        // A target that is already registered gets the handler added to its set, and a handler
        // equal to one already in the set is ignored.
        if (handler.Target is { } target && _subscriptions.TryGetValue(target, out var existing))
        {
            existing.Handlers.Add(handler);
            return;
        }

        var keyReference = new WeakReference(handler.Target);
        var wrapper = new WeakWrapper([handler], () =>
        {
            _ = _keys.TryRemove(keyReference, out _);
        });

        _ = _keys.TryAdd(keyReference, 0);
        _subscriptions.Add(handler.Target!, wrapper);
    }

    public void StopExecutingOnLanguageChanged(EventHandler handler)
    {
        var existingKey = _keys.Keys.FirstOrDefault(x => x.IsAlive && x.Target == handler.Target);

        if (existingKey?.Target is null || !_subscriptions.TryGetValue(existingKey.Target, out var existing))
        {
            return;
        }

        _ = existing.Handlers.Remove(handler);

        if (existing.Handlers.Count is not 0)
        {
            return;
        }

        _ = _keys.TryRemove(existingKey, out _);
        _ = _subscriptions.Remove(handler.Target!);
    }

    public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
    {
        if (managerType != typeof(LanguageChangedEventManager))
        {
            return false;
        }

        // Loops over a snapshot so that keys can be removed during the loop.
        foreach (var reference in _keys.Keys.ToArray())
        {
            if (reference.IsAlive && reference.Target is not null
                && _subscriptions.TryGetValue(reference.Target, out var weakWrapper))
            {
                weakWrapper.Handlers.ForEach(x => x(sender, e));
            }
            else
            {
                _ = _keys.TryRemove(reference, out _);
            }
        }

        return true;
    }

    public void Dispose()
    {
        LanguageChangedEventManager.RemoveListener(_translationManager, this);
    }

    private record WeakWrapper(HashSet<EventHandler> Handlers, Action Dispose)
    {
        ~WeakWrapper()
        {
            Dispose();
        }
    }
}
