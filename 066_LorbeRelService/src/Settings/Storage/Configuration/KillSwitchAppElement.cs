/*
 * Configuration element describing one application by path, application type, name and startup
 * arguments, all required attributes.
 */
using System.Configuration;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Service.Settings.Storage.Configuration;

internal class KillSwitchAppElement : ConfigurationElement
{
    /// <summary>
    /// No attribute here is marked as key, so any collection holding these elements must pick its
    /// own key.
    /// </summary>
    [ConfigurationProperty("path", IsKey = false, IsRequired = true)]
    public string Path
    {
        get => (string)this["path"];
        set => this["path"] = value;
    }

    [ConfigurationProperty("appType", IsKey = false, IsRequired = true)]
    public AppType AppType
    {
        // The stored attribute value is cast straight to the AppType enum.
        get => (AppType)this["appType"];
        set => this["appType"] = value;
    }

    [ConfigurationProperty("name", IsKey = false, IsRequired = true)]
    public string Name
    {
        get => (string)this["name"];
        set => this["name"] = value;
    }

    [ConfigurationProperty("startupArgs", IsKey = false, IsRequired = true)]
    public string StartupArgs
    {
        get => (string)this["startupArgs"];
        set => this["startupArgs"] = value;
    }
}
