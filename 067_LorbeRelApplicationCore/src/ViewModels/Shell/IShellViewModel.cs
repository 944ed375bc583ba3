using TrayIconViewModel = LorbeRel.Application.ViewModels.Tray.TrayIconViewModel;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Application.Core.ViewModels.Tray;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace LorbeRel.Application.Core.ViewModels.Shell;

/// <summary>
/// Gives the screen instance for a type.
/// </summary>
public interface IMainScreen<out T> where T : Screen
{
    T Instance();
}

/// <summary>
/// The main window: header, tray icon, dialogs and which screen is active.
/// </summary>
public interface IShellViewModel
{
    /// <summary>
    /// Raised when the window should be shown.
    /// </summary>
    event EventHandler ShowViewRequested;

    HeaderBarViewModel HeaderBar { get; }

    TrayIconViewModel TrayIcon { get; }

    bool ShowOverlayColor { get; set; }

    bool ShowMainScreenBorder { get; }

    Task<bool> IsMainViewActive();

    void Show();

    Task ShowOnboarding();
    
    Task ShowReconnectRequiredPopup();

    Task ShowLoginScreen();

    /// <summary>
    /// Activates a screen in the main window.
    /// </summary>
    Task ActivateItemAsync(Screen item, CancellationToken cancellationToken = new());

    Task DeactivateItemAsync(Screen item, bool close, CancellationToken cancellationToken = new());

    /// <summary>
    /// Show screen in a dialog window
    /// </summary>
    /// <param name="screen">Screen to be activated in a dialog window</param>
    /// <returns>The dialog result, if there is any</returns>
    Task<bool?> ShowDialogAsync(Screen screen);
    
    /// <summary>
    /// Called when the window gains or loses focus.
    /// </summary>
    void WindowFocusChanged();
}
