namespace LorbeRel.Application.Localization.Interfaces;

/// <summary>
/// Provides singleton instance of <see cref="TranslationManager"/>.
/// </summary>
public interface ITranslationManagerProvider
{
    /// <summary>Gets the current <see cref="TranslationManager"/>.</summary>
    /// <returns>Returns singleton instance of <see cref="TranslationManagerProvider"/>.</returns>
    TranslationManager Get();
}
