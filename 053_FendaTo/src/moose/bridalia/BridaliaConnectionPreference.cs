/*
 * Two connection preferences, Auto and Manual, valued 0 and 1.
 */
namespace moose.bridalia;

public enum BridaliaConnectionPreference
{
    Auto,
    Manual
}
