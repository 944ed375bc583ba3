using System;
using System.Collections.Generic;
using System.Globalization;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;

/// <summary>
/// The query values of the URI a view was reached with.
/// </summary>
public class NavigationArgs(IReadOnlyDictionary<string, string> values)
{
    public IReadOnlyDictionary<string, string> Values { get; } = values;

    /// <summary>
    /// A missing or unreadable value gives the type's default.
    /// </summary>
    public T GetValue<T>(string key)
    {
        if (!Values.TryGetValue(key, out var raw))
        {
            return default!;
        }

        try
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(type.IsEnum ? Enum.Parse(type, raw, true) : Convert.ChangeType(raw, type, CultureInfo.InvariantCulture));
        }
        catch (Exception e) when (e is FormatException or InvalidCastException or ArgumentException or OverflowException)
        {
            return default!;
        }
    }
}
