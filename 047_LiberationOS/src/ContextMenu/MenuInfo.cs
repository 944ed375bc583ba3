/*
 * Immutable value describing one context menu entry; the shorter constructors chain to the full
 * one, defaulting the position to Middle and the icon path to null when omitted.
 */
namespace Liberation.OS.ContextMenu
{
  public readonly struct MenuInfo
  {
    public string Name { get; }
    public string Text { get; }
    public string IconPath { get; }
    public MenuPosition Position { get; }

    public MenuInfo(string name, string text, string iconPath, MenuPosition position)
    {
      Name = name;
      Text = text;

      IconPath = iconPath;
      Position = position;
    }

    public MenuInfo(string name, string text, string iconPath)
        : this(name, text, iconPath, MenuPosition.Middle)
    {
    }

    public MenuInfo(string name, string text)
        : this(name, text, null, MenuPosition.Middle)
    {
    }
  }
}
