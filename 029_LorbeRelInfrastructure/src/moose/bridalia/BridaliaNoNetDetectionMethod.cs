/*
 * Enum with a single member, Undefined, which is also its default value.
 */
namespace moose.bridalia;

public enum BridaliaNoNetDetectionMethod
{
    Undefined
}
