/*
 * Configuration collection of whitelisted application entries keyed by path. It adds typed add,
 * clear and bulk-add helpers and a typed enumerator over the base collection, which walks the
 * entries by index.
 */
using System.Collections.Generic;
using System.Configuration;

namespace LorbeRel.Service.Settings.Storage.Configuration;

/// <summary>
/// AddItemName makes each entry appear as a "whitelistApp" element in the configuration file
/// instead of the default "add".
/// </summary>
[ConfigurationCollection(typeof(InternetKillSwitchWhitelistAppElement), AddItemName = "whitelistApp")]
internal class InternetKillSwitchWhitelistAppsCollection : ConfigurationElementCollection, IEnumerable<InternetKillSwitchWhitelistAppElement>
{
    public void Add(InternetKillSwitchWhitelistAppElement element) => BaseAdd(element);

    public void Clear() => BaseClear();

    public void AddRange(IEnumerable<InternetKillSwitchWhitelistAppElement> elements)
    {
        foreach (var element in elements)
        {
            BaseAdd(element);
        }
    }

    protected override ConfigurationElement CreateNewElement() => new InternetKillSwitchWhitelistAppElement();

    protected override object GetElementKey(ConfigurationElement element) => ((InternetKillSwitchWhitelistAppElement)element).Path;

    /// <summary>
    /// Count is cached before iterating, so entries added during enumeration are skipped.
    /// </summary>
    IEnumerator<InternetKillSwitchWhitelistAppElement> IEnumerable<InternetKillSwitchWhitelistAppElement>.GetEnumerator()
    {
        var count = base.Count;
        for (var i = 0; i < count; i++)
        {
            yield return (InternetKillSwitchWhitelistAppElement)BaseGet(i)!;
        }
    }
}
