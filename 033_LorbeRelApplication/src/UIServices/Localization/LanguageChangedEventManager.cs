/*
 * Lets listeners subscribe to a TranslationManager's LanguageChanged event through WPF's weak
 * event pattern, so that the subscription does not keep them alive. The static AddListener and
 * RemoveListener calls go to one shared manager instance. WPF then calls StartListening or
 * StopListening, which attach or detach the real handler. That handler passes each raised event to
 * the listeners still alive.
 */
using LorbeRel.Application.Localization;
using System;
using System.Windows;

namespace LorbeRel.Application.UIServices.Localization;

public class LanguageChangedEventManager : WeakEventManager
{
    public static void AddListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedRemoveListener(source, listener);
    }

    void OnLanguageChanged(object sender, EventArgs e)
    {
        DeliverEvent(sender, e);
    }

    /// <summary>
    /// WPF calls this when a source gets its first listener. The manager holds the strong
    /// subscription, and listeners are tracked only weakly.
    /// </summary>
    protected override void StartListening(object source)
    {
        var typedSource = source as TranslationManager;
        if (typedSource != null)
        {
            typedSource.LanguageChanged += OnLanguageChanged;
        }
    }

    protected override void StopListening(object source)
    {
        var typedSource = source as TranslationManager;
        if (typedSource != null)
        {
            typedSource.LanguageChanged -= OnLanguageChanged;
        }
    }

    /// <summary>
    /// Looks up the instance registered for this type and creates and registers one only if none is
    /// there yet, so every caller shares the same manager.
    /// </summary>
    static LanguageChangedEventManager CurrentManager
    {
        get
        {
            var managerType = typeof(LanguageChangedEventManager);
            if (GetCurrentManager(managerType) is not LanguageChangedEventManager manager)
            {
                manager = new LanguageChangedEventManager();
                SetCurrentManager(managerType, manager);
            }

            return manager;
        }
    }
}
