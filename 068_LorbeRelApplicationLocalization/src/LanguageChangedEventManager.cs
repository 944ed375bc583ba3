using System.Windows;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Used by WeakEvent pattern to add and remove listeners for events raised by <see cref="TranslationManager.LanguageChanged"/>
/// event.
/// </summary>
public class LanguageChangedEventManager : WeakEventManager
{
    /// <summary>
    /// This manager is expected to be a singleton and there isn't a good reason to construct it manually
    /// except for this static retrieval by <see cref="WeakEventManager"/> mechanism.
    /// </summary>
    private static LanguageChangedEventManager CurrentManager
    {
        // The weak event table behind GetCurrentManager is per thread, so each thread gets its own
        // manager, created here on first use and then reused.
        get
        {
            var managerType = typeof(LanguageChangedEventManager);
            var messageManager = GetCurrentManager(managerType) as LanguageChangedEventManager;
            if (messageManager != null)
            {
                return messageManager;
            }

            messageManager = new LanguageChangedEventManager();
            SetCurrentManager(managerType, messageManager);

            return messageManager;
        }
    }

    /// <summary>
    /// Add a listener to an event.  If the listener implements the <see cref="IWeakEventListener" />
    /// interface, a weak event is used.If the listener does not implement <see cref="IWeakEventListener" />,
    /// a strong event is used.
    /// </summary>
    /// <param name="source">TranslationManager</param>
    /// <param name="listener">IWeakEventListener</param>
    public static void AddListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedAddListener(source, listener);
    }

    /// <summary>
    /// Remove a listener from an event.  This method should match the
    /// <see cref="AddListener" /> that was used to attach the listener to the event.
    /// </summary>
    /// <param name="source">TranslationManager</param>
    /// <param name="listener">IWeakEventListener</param>
    public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
    {
        CurrentManager.ProtectedRemoveListener(source, listener);
    }

    /// <summary>
    /// Rebroadcast a change event.
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">eventArgument</param>
    private void OnLanguageChanged(object sender, EventArgs e)
    {
        // DeliverEvent calls ReceiveWeakEvent only on the listeners registered for this sender.
        // Listeners that were garbage collected are skipped.
        DeliverEvent(sender, e);
    }

    /// <summary>
    /// The start listening.
    /// </summary>
    /// <param name="source">The source.</param>
    protected override void StartListening(object? source)
    {
        // Runs when the first listener for a source is added. The manager holds the one strong
        // subscription, so the source never references listeners directly. Sources other than
        // TranslationManager are ignored.
        if (source is TranslationManager manager)
        {
            manager.LanguageChanged += OnLanguageChanged;
        }
    }

    /// <summary>
    /// The stop listening.
    /// </summary>
    /// <param name="source">The source.</param>
    protected override void StopListening(object? source)
    {
        // Runs once the last listener for the source is removed, which drops the strong
        // subscription.
        if (source is TranslationManager manager)
        {
            manager.LanguageChanged -= OnLanguageChanged;
        }
    }
}
