using System.Windows;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Translation handler base class.
/// </summary>
public abstract class TranslationHandlerBase : IWeakEventListener, IDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TranslationHandlerBase"/> class.
    /// </summary>
    protected TranslationHandlerBase()
    {
        // Every handler listens to the singleton manager, whatever provider the rest of the code
        // uses.
        TranslationManager = TranslationManagerProvider.GetSingletonManager();
        LanguageChangedEventManager.AddListener(TranslationManager, this);
    }

    /// <summary>
    /// Gets <see cref="TranslationManager"/> instance.
    /// </summary>
    protected TranslationManager TranslationManager { get; }

    /// <inheritdoc/>
    public bool ReceiveWeakEvent(Type managerType, object? sender, EventArgs e)
    {
        // Returning false tells the weak event system this listener did not handle an event from
        // another manager.
        if (managerType != typeof(LanguageChangedEventManager))
        {
            return false;
        }

        OnLanguageChanged();
        return true;
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // Listeners are held weakly, so a handler that is never disposed stays registered until it
        // is collected.
        LanguageChangedEventManager.RemoveListener(TranslationManager, this);
    }

    /// <summary>
    /// Invoked whenever a language changed occurs.
    /// </summary>
    protected abstract void OnLanguageChanged();
}
