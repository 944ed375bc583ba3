/*
 * Enum holding only Undefined, so every value of it is the default.
 */
namespace moose.bridalia;

public enum BridaliaNoNetStatus
{
    Undefined
}
