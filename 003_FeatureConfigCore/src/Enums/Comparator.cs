/*
 * The relation an app version must bear to the configured version.
 */
namespace FeatureConfig.Core.Enums
{
    public enum Comparator
    {
        NotComparable,
        Equal,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual
    }
}
