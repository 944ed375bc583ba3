namespace Liberation.OS.ContextMenu
{
  /// <summary>
  /// Entries of the Windows Explorer right-click menu for the current user. An entry is either a
  /// sub menu (it holds items) or an item that runs a command line.
  /// </summary>
  public interface IContextMenu
  {
    /// <summary>
    /// Adds (or replaces) a sub menu named menu.Name for the given target.
    /// </summary>
    void AddSubMenu(MenuTarget target, MenuInfo menu);

    /// <summary>
    /// Adds (or replaces) an item that runs command; with parentName it goes inside that sub menu.
    /// </summary>
    void AddItem(MenuTarget target, MenuInfo menu, string command, string? parentName = null);

    /// <summary>
    /// Removes the entry named name (with everything under it); a missing entry is not an error.
    /// </summary>
    void Remove(MenuTarget target, string name);
  }
}
