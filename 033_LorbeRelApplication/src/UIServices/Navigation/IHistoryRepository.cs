namespace LorbeRel.Application.UIServices.Navigation;

/// <summary>
/// The names of the screens navigated to, most recent last.
/// </summary>
public interface IHistoryRepository
{
    string? Current { get; }

    void Add(string viewName);

    /// <summary>
    /// Drops the current entry and gives the one before it; false when there is none.
    /// </summary>
    bool TryGoBack(out string? previous);

    void Clear();
}
