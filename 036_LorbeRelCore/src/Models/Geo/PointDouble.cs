/*
 * Immutable X/Y pair with value equality, where (0, 0) counts as the default point.
 */
namespace LorbeRel.Core.Models.Geo;

public sealed record PointDouble(double X, double Y)
{
    public static PointDouble Default => new PointDouble(0, 0);
    public bool IsDefault => X == 0 && Y == 0;
}
