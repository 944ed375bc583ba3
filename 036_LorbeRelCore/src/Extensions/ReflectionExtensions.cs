/*
 * Copies marked property values from one object to another of the same type using reflection. Only
 * public instance properties that can be read and written, carry MergeableAttribute, and differ
 * between the two objects are copied. Each change is logged at debug level before it is applied.
 * EqualsOrBothNull decides what counts as different.
 */
using LorbeRel.Core.Attributes;
using System.Reflection;

namespace LorbeRel.Core.Extensions;

using Microsoft.Extensions.Logging;

public static class ReflectionExtensions
{
    public static bool EqualsOrBothNull(this PropertyInfo property, object left, object right)
    {
        var leftValue = property.GetValue(left);
        var rightValue = property.GetValue(right);

        if (leftValue == null && rightValue == null)
        {
            return true;
        }

        if (leftValue == null || rightValue == null)
        {
            return false;
        }

        // Uses the left value's own Equals, so reference types without an override compare by
        // identity.
        return leftValue.Equals(rightValue);
    }

    public static void MergePropertiesFrom<T>(this T target, T source, ILogger logger)
    {
        // The runtime type of target, not T, decides which properties are considered; a null
        // target throws.
        var mergeableProperties = target!.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(
                p => p.CanRead
                    && p.CanWrite
                    && p.GetCustomAttribute<MergeableAttribute>() is not null
                    && !EqualsOrBothNull(p, target, source));

        foreach (var mergeableProperty in mergeableProperties)
        {
            logger.LogDebug(
                "{TypeName}.{PropertyName} changing from '{OldValue}' to '{NewValue}'",
                typeof(T).Name,
                mergeableProperty.Name,
                mergeableProperty.GetValue(target),
                mergeableProperty.GetValue(source));

            // Assigns the source value directly, so reference-type values end up shared by both
            // objects.
            mergeableProperty.SetValue(target, mergeableProperty.GetValue(source));
        }
    }
}
