using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Provides singleton instance of <see cref="TranslationManager"/>.
/// </summary>
public class TranslationManagerProvider : ITranslationManagerProvider
{
    /// <summary>
    /// Singleton <see cref="TranslationManager"/> instance.
    /// </summary>
    private static readonly Lazy<TranslationManager> _translationManager = new(() => new TranslationManager());

    /// <summary>
    /// Gets the singleton instance of <see cref="TranslationManager"/>.
    /// </summary>
    /// <param name="customProvider">Custom provider.</param>
    /// <returns>Returns singleton instance of <see cref="TranslationManagerProvider"/>.</returns>
    public static TranslationManager GetSingletonManager(ITranslationManagerProvider? customProvider = null) => (customProvider ?? new TranslationManagerProvider()).Get();

    /// <summary>Gets the current <see cref="TranslationManager"/>.</summary>
    /// <returns>Returns singleton instance of <see cref="TranslationManagerProvider"/>.</returns>
    public TranslationManager Get() => _translationManager.Value;
}
