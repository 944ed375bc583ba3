namespace Melranex.UI.Controls.Controls.TitleBar;

/// <summary>
/// Which window buttons a title bar shows.
/// </summary>
public enum TitleBarButtonsLayout
{
    CloseMaximizeRestoreMinimize,
    MinimizeAndClose,
    Close,
}
