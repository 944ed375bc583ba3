using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell;

/// <summary>
/// Content shown in the shell's title bar; TitleBarContentAdapter activates and deactivates it
/// with itself.
/// </summary>
public interface ITitleBarContentProvider : IActivate, IDeactivate
{
}
