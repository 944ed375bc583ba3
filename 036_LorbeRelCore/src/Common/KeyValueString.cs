/*
 * Pairs two strings, exposing the first as Key and the second as Value.
 */
namespace LorbeRel.Core.Common;

public record struct KeyValueString(string Item1, string Item2)
{
    public string Key => Item1;
    public string Value => Item2;
}
