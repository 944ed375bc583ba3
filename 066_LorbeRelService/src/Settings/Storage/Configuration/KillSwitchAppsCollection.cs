/*
 * Maps the settings file's list of kill switch apps to typed elements. The configuration system
 * calls CreateNewElement for each element it reads and GetElementKey to key it by its path, and
 * AddRange adds elements in the given order through BaseAdd.
 */
using System.Collections.Generic;
using System.Configuration;

namespace LorbeRel.Service.Settings.Storage.Configuration;

/// <summary>
/// The kill switch's apps in the settings file, one "killSwitchApp" element each, keyed by path.
/// </summary>
[ConfigurationCollection(typeof(KillSwitchAppElement), AddItemName = "killSwitchApp")]
internal class KillSwitchAppsCollection : ConfigurationElementCollection, IEnumerable<KillSwitchAppElement>
{
    public void AddRange(IEnumerable<KillSwitchAppElement> elements)
    {
        foreach (var element in elements)
        {
            BaseAdd(element);
        }
    }

    protected override ConfigurationElement CreateNewElement() => new KillSwitchAppElement();

    protected override object GetElementKey(ConfigurationElement element) => ((KillSwitchAppElement)element).Path;

    /// <summary>
    /// This is an explicit implementation, so a plain foreach on the collection binds the base
    /// class's untyped enumerator. Typed callers and LINQ come here instead, and this enumerator
    /// reads the elements by index.
    /// </summary>
    IEnumerator<KillSwitchAppElement> IEnumerable<KillSwitchAppElement>.GetEnumerator()
    {
        for (var i = 0; i < Count; i++)
        {
            yield return (KillSwitchAppElement)BaseGet(i);
        }
    }
}
