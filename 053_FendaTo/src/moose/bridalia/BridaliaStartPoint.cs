/*
 * Two start points, Normal and UserLogon, valued 0 and 1.
 */
namespace moose.bridalia;

public enum BridaliaStartPoint
{
    Normal,
    UserLogon
}
