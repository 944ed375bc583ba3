namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// An event a module publishes to the shell; the shell maps it to its contract event.
/// </summary>
public interface IShellEvent
{
}
