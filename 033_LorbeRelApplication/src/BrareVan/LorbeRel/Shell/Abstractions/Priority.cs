namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// How urgently the dispatcher runs queued UI work, from after everything else to at once.
/// </summary>
public enum Priority
{
    Background,
    Normal,
    Send,
}
