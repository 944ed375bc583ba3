/*
 * Throws at the first bad argument, naming it by the given name.
 */
using System;

namespace Flare.Net.Utility
{
    /// <summary>
    /// Argument checks that throw ArgumentNullException or ArgumentException.
    /// </summary>
    internal static class Guard
    {
        public static void NotNull(object value, string name)
        {
            if (value == null) throw new ArgumentNullException(name);
        }

        public static void NotEmpty(string value, string name)
        {
            // Null also counts as empty here and throws ArgumentException; whitespace passes.
            if (string.IsNullOrEmpty(value)) throw new ArgumentException($"{name} must not be empty.", name);
        }
    }
}
