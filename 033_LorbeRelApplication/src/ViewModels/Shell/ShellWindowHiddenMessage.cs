using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell;

/// <summary>
/// Broadcast right before the shell window is hidden by the close-to-tray behavior.
/// Subscribers should release any per-window state (animations, visuals, etc.) to
/// avoid the render thread spinning against a hidden HWND.
/// </summary>
/// <remarks>
/// Uses a record type so it does not inherit from <see cref="PropertyChangedBase"/>,
/// which would turn it into an observable object without a corresponding observer.
/// </remarks>
public sealed record ShellWindowHiddenMessage : BrareVan.Communication.InProcess.IBaseEvent;
