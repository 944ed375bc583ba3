namespace moose.bridalia;

/// <summary>
/// Values cross to the native library as numbers, in the order of its color theme enum.
/// </summary>
public enum BridaliaColorTheme
{
    Light = 0,
    Dark = 1,
    System = 2
}
