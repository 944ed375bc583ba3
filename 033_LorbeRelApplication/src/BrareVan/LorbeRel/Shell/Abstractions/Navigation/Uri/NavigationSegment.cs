using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

/// <summary>
/// One segment of a navigation path, as a view names itself.
/// </summary>
public readonly struct NavigationSegment
{
    public NavigationSegment(ReadOnlySpan<char> name)
    {
        Name = name.ToString();
    }

    public NavigationSegment(ref ReadOnlySpan<char> name)
    {
        Name = name.ToString();
    }

    public string Name { get; }

    public override string ToString() => Name;
}
