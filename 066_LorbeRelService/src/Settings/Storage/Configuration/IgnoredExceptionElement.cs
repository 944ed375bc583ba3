/*
 * Configuration element with one required "name" attribute, which is also its key inside a
 * collection.
 */
using System.Configuration;

namespace LorbeRel.Service.Settings.Storage.Configuration;

internal class IgnoredExceptionElement : ConfigurationElement
{
    [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
    public string Name
    {
        get => (string)this["name"];
        set => this["name"] = value;
    }
}
