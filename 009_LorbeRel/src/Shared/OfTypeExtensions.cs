using System;
using System.Collections;
using System.Linq;

namespace LorbeRel.Shared
{
    public static class OfTypeExtensions
    {
        /// <summary>
        /// The first element that is a T (and matches the predicate, when one is given), or null.
        /// A null source gives null.
        /// </summary>
        public static T? FirstOrDefaultOfType<T>(this IEnumerable? source, Func<T, bool>? predicate = null)
            where T : class
        {
            if (source is null)
            {
                return null;
            }

            return predicate is null
                ? source.OfType<T>().FirstOrDefault()
                : source.OfType<T>().FirstOrDefault(predicate);
        }
    }
}
