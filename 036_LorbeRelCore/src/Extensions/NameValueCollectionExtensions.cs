using System;
using System.Collections.Specialized;

namespace LorbeRel.Core.Extensions;

public static class NameValueCollectionExtensions
{
    /// <summary>
    /// The values stored under the key; an empty array instead of null when there are none.
    /// </summary>
    public static string[] GetValuesSafe(this NameValueCollection collection, string? key)
        => collection.GetValues(key) ?? Array.Empty<string>();
}
