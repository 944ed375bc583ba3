/*
 * Argument checks that return normally or throw. Failures throw ArgumentException, or
 * ArgumentOutOfRangeException from IsPositive, which derives from it, so one catch of
 * ArgumentException covers every check. Messages are built from the argument name or a caller
 * message.
 */
namespace ThreatProtectionService.Core.Models.Functional;

public static class Guard
{
    public static void PathExists(string arg, string argName)
    {
        // Accepts either an existing file or an existing directory. A null or empty string is
        // rejected before the file system is touched.
        if (string.IsNullOrEmpty(arg) || (!File.Exists(arg) && !Directory.Exists(arg)))
        {
            throw new ArgumentException("ArgumentException: Path not valid " + arg + ". Parameter name " + argName);
        }
    }

    public static void NotEmpty(string arg, string argName, string? message = null)
    {
        if (string.IsNullOrEmpty(arg))
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("ArgumentException: " + argName + " string not valid.");
            }
            throw new ArgumentException(message ?? "");
        }
    }

    /// <summary>
    /// A List or array binds to this overload rather than the IEnumerable one, because ICollection
    /// is the more specific type. Here emptiness is read from Count without enumerating.
    /// </summary>
    public static void NotEmpty<T>(ICollection<T>? arg, string argName)
    {
        if (arg == null || arg.Count == 0)
        {
            throw new ArgumentException("ArgumentException: sequence " + argName + " is empty or null");
        }
    }

    public static void NotEmpty<T>(IEnumerable<T>? arg, string argName)
    {
        // Any() starts enumerating the sequence. A deferred sequence is therefore run here and
        // again by any later use.
        if (arg == null || !arg.Any())
        {
            throw new ArgumentException("ArgumentException: sequence " + argName + " is empty or null");
        }
    }

    /// <summary>
    /// Materializes the sequence once into an array and returns that array, so callers can
    /// enumerate the checked result repeatedly without re-running a deferred query. Null and empty
    /// input get distinct messages.
    /// </summary>
    public static IReadOnlyCollection<T> EnsureNotEmpty<T>(this IEnumerable<T>? arg, string argName)
    {
        if (arg == null)
        {
            throw new ArgumentException("ArgumentException: " + argName + " is null");
        }

        var collection = arg.ToArray();
        if (!collection.Any())
        {
            throw new ArgumentException("ArgumentException: sequence " + argName + " is empty");
        }

        return collection;
    }
    public static void NotNull<T>(T? arg, string argName) where T : class
    {
        if (null == arg)
        {
            throw new ArgumentException("ArgumentException: " + argName + " is null");
        }
    }

    public static void IsOfType<T>(Type type, string argName) where T : class
    {
        if (!typeof(T).IsAssignableFrom(type))
        {
            throw new ArgumentException("Type in " + argName + " must implement/derive from " + typeof(T).Name);
        }
    }

    public static void IsOfType<T>(object instance, string argName)
    {
        // A null instance fails this test and throws.
        if (instance is not T)
        {
            throw new ArgumentException("Type in " + argName + " must implement/derive from " + typeof(T).Name);
        }
    }

    public static void IsOfType<T>(IEnumerable<Type> types, string argName) where T : class
    {
        // An empty list of types passes, because All is true on no elements.
        if (!types.Select(s => typeof(T).IsAssignableFrom(s)).All(s => s))
        {
            throw new ArgumentException("All types in " + argName + " must implement/derive from " + typeof(T).Name);
        }
    }

    public static void IsTrue(bool condition, string message = "")
    {
        if (!condition)
        {
            throw new ArgumentException("condition not satisfied: " + message);
        }
    }

    public static void IsFalse(bool condition,
        string message = "")
    {
        if (condition)
        {
            throw new ArgumentException("condition not satisfied: " + message);
        }
    }

    public static void IsPositive(int number, string argName, string message = "")
    {
        // Zero is rejected along with negative values.
        if (number <= 0)
        {
            throw new ArgumentOutOfRangeException(argName, message);
        }
    }
}
