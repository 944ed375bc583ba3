using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Shell;

/// <summary>
/// A screen that can be the shell's main screen; Instance gives the screen itself.
/// </summary>
public interface IMainScreen<out T> where T : Screen
{
    T Instance();
}
