/*
 * Two prompt states with fixed values: Inactive is 0 and Active is 1.
 */
namespace LorbeRel.Core.Enums;

public enum UserPromptStatus
{
    Inactive = 0,
    Active = 1
}
