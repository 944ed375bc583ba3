/*
 * Indentation levels: None at 0, the default, and Level1 at 1.
 */
namespace LorbeRel.Core.Enums;

public enum Indentation
{
    None,
    Level1
}
