/*
 * Immutable 2D point where the origin (0,0) serves as Default, and IsDefault detects it by value.
 */
namespace LorbeRel.Core.Models.Map;

public sealed record PointDouble(double X, double Y)
{
    public bool IsDefault => X == 0d && Y == 0d;

    public static PointDouble Default => new(0d, 0d);
}
