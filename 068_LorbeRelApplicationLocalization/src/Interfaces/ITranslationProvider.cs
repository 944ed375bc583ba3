namespace LorbeRel.Application.Localization.Interfaces;

/// <summary>
/// Translation provider.
/// </summary>
public interface ITranslationProvider
{
    /// <summary>
    /// Executes method on language changed.
    /// </summary>
    /// <param name="handler"><see cref="EventHandler"/> to trigger.</param>
    void ExecuteOnLanguageChanged(EventHandler handler);

    /// <summary>
    /// Stops executing result on language changed is triggered.
    /// </summary>
    /// <param name="handler"><see cref="EventHandler"/> to trigger.</param>
    void StopExecutingOnLanguageChanged(EventHandler handler);
}
