namespace Melranex.UI.Controls.History;

/// <summary>
/// Navigation history of a breadcrumb flow; Clear forgets every step taken.
/// </summary>
public interface IHistoryManager
{
    void Clear();
}
