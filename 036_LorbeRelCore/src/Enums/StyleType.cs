/*
 * Style kinds, with Unknown at 0 as the default value.
 */
namespace LorbeRel.Core.Enums;

public enum StyleType
{
    Unknown,
    Bullet,
    Checkmark
}
