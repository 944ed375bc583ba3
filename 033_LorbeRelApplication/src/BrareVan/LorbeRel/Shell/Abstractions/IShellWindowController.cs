namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// Sizes the shell window; the login screen handler resets and constrains it before showing login.
/// </summary>
public interface IShellWindowController
{
    void SetDefaultWindowSize();

    void ConstrainWindow();
}
