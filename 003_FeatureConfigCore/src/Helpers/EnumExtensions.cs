/*
 * Reverse lookup, by reflection, from a Description attribute's text to the enum member that
 * carries it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace FeatureConfig.Core.Helpers
{
    public static class EnumExtensions
    {
        public static T GetEnumValueByDescription<T>(this string description)
        {
            var type = typeof(T);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }

            // GetFields also returns the enum's instance value field, but only members with a
            // Description can match.
            foreach (var field in type.GetFields())
            {
                var attr = field.GetCustomAttributes<DescriptionAttribute>(false)
                    .FirstOrDefault(a => a.GetType() == typeof(DescriptionAttribute));
                // The comparison is exact and case-sensitive, and a null description never
                // matches.
                if (attr != null && attr.Description.Equals(description))
                {
                    return (T) field.GetValue(null);
                }
            }

            // No match gives default(T), the zero value, which is NotSupported in these enums.
            return default(T);
        }
    }
}
