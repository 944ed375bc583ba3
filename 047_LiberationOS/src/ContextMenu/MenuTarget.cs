/*
 * Two target kinds for a menu, any file or a directory.
 */
namespace Liberation.OS.ContextMenu
{
  public enum MenuTarget
  {
    AnyFile,
    Directory
  }
}
