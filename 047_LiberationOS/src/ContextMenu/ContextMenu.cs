using Microsoft.Win32;

namespace Liberation.OS.ContextMenu
{
  /// <summary>
  /// Writes the Explorer menu entries as shell verbs under HKEY_CURRENT_USER\Software\Classes
  /// (*\shell for any file, Directory\shell for folders), so no administrator rights are needed.
  /// Windows only: the registry calls throw PlatformNotSupportedException elsewhere.
  /// A sub menu is a verb with an empty SubCommands value and its items under its own shell key;
  /// an item's command key holds the command line Explorer runs ("%1" stands for the clicked path).
  /// </summary>
  public class ContextMenu : IContextMenu
  {
    private const string ClassesKey = @"Software\Classes";

    public void AddSubMenu(MenuTarget target, MenuInfo menu)
    {
      Remove(target, menu.Name);
      using var key = Registry.CurrentUser.CreateSubKey(VerbPath(target, menu.Name));
      WriteMenuValues(key, menu);
      key.SetValue("SubCommands", string.Empty);
    }

    public void AddItem(MenuTarget target, MenuInfo menu, string command, string? parentName = null)
    {
      var path = parentName == null
        ? VerbPath(target, menu.Name)
        : $@"{VerbPath(target, parentName)}\shell\{menu.Name}";

      Registry.CurrentUser.DeleteSubKeyTree(path, false);
      using var key = Registry.CurrentUser.CreateSubKey(path);
      WriteMenuValues(key, menu);
      using var commandKey = key.CreateSubKey("command");
      commandKey.SetValue(string.Empty, command);
    }

    public void Remove(MenuTarget target, string name)
    {
      Registry.CurrentUser.DeleteSubKeyTree(VerbPath(target, name), false);
    }

    private static void WriteMenuValues(RegistryKey key, MenuInfo menu)
    {
      key.SetValue("MUIVerb", menu.Text ?? menu.Name);

      if (!string.IsNullOrEmpty(menu.IconPath))
      {
        key.SetValue("Icon", menu.IconPath);
      }

      // Explorer places a verb without Position among the other verbs (Middle).
      if (menu.Position != MenuPosition.Middle)
      {
        key.SetValue("Position", menu.Position.ToString());
      }
    }

    private static string VerbPath(MenuTarget target, string name)
    {
      var targetClass = target == MenuTarget.Directory ? "Directory" : "*";
      return $@"{ClassesKey}\{targetClass}\shell\{name}";
    }
  }
}
