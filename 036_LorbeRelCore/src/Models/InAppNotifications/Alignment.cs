/*
 * Left, middle or right alignment for in-app notification content.
 */
namespace LorbeRel.Core.Models.InAppNotifications;

public enum Alignment
{
    Left,
    Middle,
    Right
}
