using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.Localization;

/// <summary>
/// Provides transient <see cref="TranslationManager"/>.
/// </summary>
public class TransientTranslationManagerProvider : ITranslationManagerProvider
{
    /// <summary>
    /// Transient singleton <see cref="TranslationManager"/> instance.
    /// </summary>
    private readonly TranslationManager _translationManager = new();

    /// <summary>
    /// Gets the transient instance of <see cref="TranslationManager"/>.
    /// </summary>
    /// <returns>Returns instance of <see cref="TranslationManagerProvider"/>.</returns>
    public TranslationManager Get() => _translationManager;
}
