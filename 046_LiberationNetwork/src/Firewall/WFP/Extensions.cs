/*
 * Concatenates two sequences lazily, treating either null sequence as empty.
 */
using System.Collections.Generic;
using Vanara.PInvoke;

namespace Liberation.Network.Firewall.WFP
{
    public static class Extensions
    {
        /// <summary>
        /// Runs as an iterator, so nothing is read until the result is enumerated.
        /// </summary>
        public static IEnumerable<T> ConcatSafe<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (null != first)
            {
                foreach (var f in first)
                    yield return f;
            }

            if (null != second)
            {
                foreach (var s in second)
                    yield return s;
            }
        }
    }
}
