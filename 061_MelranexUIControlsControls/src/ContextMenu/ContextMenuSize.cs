namespace Melranex.UI.Controls.Controls.ContextMenu;

/// <summary>
/// Size of a context menu and of the button that opens it.
/// </summary>
public enum ContextMenuSize
{
    Small,
    Large,
}
