// Stand-in for the DalroFen file-transfer library (outside code no part holds).
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.DalroFen.Utilities;

public static class TreeExtensions
{
    /// <summary>
    /// The leaves under a node, depth first: a node without children is its own leaf.
    /// </summary>
    public static IEnumerable<T> GetLeafsOf<T>(this T node, Func<T, IEnumerable<T>> childrenSelector)
    {
        var children = childrenSelector(node);
        if (children == null || !children.Any())
        {
            yield return node;
            yield break;
        }

        foreach (var child in children)
        {
            foreach (var leaf in child.GetLeafsOf(childrenSelector))
            {
                yield return leaf;
            }
        }
    }
}
