/*
 * Enum with one member, Undefined, which is its default zero value.
 */
namespace moose.bridalia;

public enum BridaliaNoNetDetectionType
{
    Undefined
}
