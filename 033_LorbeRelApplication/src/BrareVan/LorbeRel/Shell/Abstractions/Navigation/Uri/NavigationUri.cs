using System;
using System.Linq;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

/// <summary>
/// An in-app address such as "/Main/meshnet?defaultTab=x": a path of segments and an optional
/// query. A pattern matches a URI whose path starts with the pattern's segments.
/// </summary>
public readonly struct NavigationUri : IEquatable<NavigationUri>
{
    private readonly string? _value;

    public NavigationUri(string value)
    {
        _value = value ?? string.Empty;
    }

    public string Value => _value ?? string.Empty;

    public string Path
    {
        get
        {
            var index = Value.IndexOf('?');
            return index < 0 ? Value : Value[..index];
        }
    }

    public string Query
    {
        get
        {
            var index = Value.IndexOf('?');
            return index < 0 ? string.Empty : Value[(index + 1)..];
        }
    }

    public string[] Segments => Path.Split('/', StringSplitOptions.RemoveEmptyEntries);

    /// <summary>
    /// A partial URI is one or more trailing segments without the leading slash.
    /// </summary>
    public static NavigationUri FromPartialUri(string partialUri) => new(partialUri.TrimStart('/'));

    public bool IsMatch(ref NavigationUri uri) => IsMatch(uri);

    public bool IsMatch(NavigationUri uri)
    {
        var pattern = Segments;
        var target = uri.Segments;
        if (pattern.Length == 0 || target.Length < pattern.Length)
        {
            return false;
        }

        // A leading-slash pattern is anchored at the start; a partial one may match anywhere.
        if (Value.StartsWith('/'))
        {
            return pattern.SequenceEqual(target.Take(pattern.Length), StringComparer.OrdinalIgnoreCase);
        }

        for (var start = 0; start + pattern.Length <= target.Length; start++)
        {
            if (pattern.SequenceEqual(target.Skip(start).Take(pattern.Length), StringComparer.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    public static implicit operator NavigationUri(string value) => new(value);

    public bool Equals(NavigationUri other) => string.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);

    public override bool Equals(object? obj) => obj is NavigationUri other && Equals(other);

    public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Value);

    public override string ToString() => Value;
}
