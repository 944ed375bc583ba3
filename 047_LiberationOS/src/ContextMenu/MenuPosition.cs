/*
 * Placement choices for a menu entry; Middle, listed first, is zero.
 */
namespace Liberation.OS.ContextMenu
{
    public enum MenuPosition
    {
      Middle,
      Top,
      Bottom
    }
}
