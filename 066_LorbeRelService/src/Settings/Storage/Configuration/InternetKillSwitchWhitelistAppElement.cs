/*
 * Configuration element naming one whitelisted application by its required "path" attribute, which
 * is also its collection key.
 */
using System.Configuration;

namespace LorbeRel.Service.Settings.Storage.Configuration;

internal class InternetKillSwitchWhitelistAppElement : ConfigurationElement
{
    [ConfigurationProperty("path", IsKey = true, IsRequired = true)]
    public string Path
    {
        get => (string)this["path"];
        set => this["path"] = value;
    }
}
