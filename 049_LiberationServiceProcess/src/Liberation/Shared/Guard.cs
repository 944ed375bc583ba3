/*
 * Both checks throw ArgumentException with a message that names the argument, so callers validate
 * inputs by letting the throw end the call rather than by testing a result.
 */
using System;

namespace Liberation.Shared
{
    /// <summary>
    /// Argument checks that throw ArgumentException instead of returning a result.
    /// </summary>
    internal static class Guard
    {
        public static void NotEmpty(string arg, string argName)
        {
            // Null and the empty string both fail, while a string of only whitespace passes.
            if (string.IsNullOrEmpty(arg))
            {
                throw new ArgumentException("ArgumentException: " + argName + " string not valid.");
            }
        }

        public static void NotNull<T>(T arg, string argName) where T : class
        {
            if (null == arg)
            {
                throw new ArgumentException("ArgumentException: " + argName + " is null");
            }
        }
    }
}
