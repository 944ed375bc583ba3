/*
 * Configuration collection of named ignored-exception entries, keyed by name. It adds typed add,
 * clear and bulk-add helpers over the base collection and a typed enumerator that walks the
 * entries by index.
 */
using System.Collections.Generic;
using System.Configuration;

namespace LorbeRel.Service.Settings.Storage.Configuration;

internal class IgnoredExceptionsCollection : ConfigurationElementCollection, IEnumerable<IgnoredExceptionElement>
{
    public void Add(IgnoredExceptionElement element) => BaseAdd(element);

    public void Clear() => BaseClear();

    public void AddRange(IEnumerable<IgnoredExceptionElement> elements)
    {
        foreach (var element in elements)
        {
            BaseAdd(element);
        }
    }

    protected override ConfigurationElement CreateNewElement() => new IgnoredExceptionElement();

    /// <summary>
    /// The name is the element key, so lookup and identity of entries in this collection depend on
    /// it alone.
    /// </summary>
    protected override object GetElementKey(ConfigurationElement element) => ((IgnoredExceptionElement)element).Name;

    /// <summary>
    /// Count is read once before the loop, so elements added during enumeration are not visited.
    /// </summary>
    IEnumerator<IgnoredExceptionElement> IEnumerable<IgnoredExceptionElement>.GetEnumerator()
    {
        var count = base.Count;
        for (var i = 0; i < count; i++)
        {
            yield return (IgnoredExceptionElement)BaseGet(i)!;
        }
    }
}
