/*
 * Static precondition checks that return nothing on success and throw on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Shared
{
    /// <summary>
    /// Argument checks that throw ArgumentException (ArgumentNullException for NotNull).
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Null and "" fail, but whitespace such as " " passes. A null or empty message gives
        /// "&lt;argName&gt; string not valid."
        /// </summary>
        public static void NotEmpty(string arg, string argName, string? message = null)
        {
            if (string.IsNullOrEmpty(arg))
            {
                throw new ArgumentException(string.IsNullOrEmpty(message) ? argName + " string not valid." : message, argName);
            }
        }

        /// <summary>
        /// A null collection counts as empty, and Any() reads at most one element.
        /// </summary>
        public static void NotEmpty<T>(IEnumerable<T>? arg, string argName)
        {
            if (arg == null || !arg.Any())
            {
                throw new ArgumentException(argName + " collection is empty.", argName);
            }
        }

        public static void NotNull<T>(T? arg, string argName) where T : class
        {
            if (arg == null)
            {
                throw new ArgumentNullException(argName);
            }
        }

        /// <summary>
        /// IsTrue and IsFalse throw without a parameter name, with their text after "Condition not
        /// satisfied: ".
        /// </summary>
        public static void IsTrue(bool condition, string message = "")
        {
            if (!condition)
            {
                throw new ArgumentException("Condition not satisfied: " + message);
            }
        }

        public static void IsFalse(bool condition, string occasion = "")
        {
            if (condition)
            {
                throw new ArgumentException("Condition not satisfied: " + occasion);
            }
        }
    }
}
