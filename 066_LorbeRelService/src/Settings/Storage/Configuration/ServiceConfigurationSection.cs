/*
 * Defines the System.Configuration schema for the service's stored settings. One section holds the
 * kill switch, split tunneling, local network block, telemetry, update channel, incoming
 * connection and dashboard flags, plus keyed collections of periodic task timestamps and split
 * tunneling apps. Every property reads and writes the base indexer by its attribute name, so the
 * string in the attribute and the one in the accessor must match exactly. Values missing from the
 * file fall back to DefaultValue, while a missing required attribute makes loading the section
 * fail.
 */
using System.Collections.Generic;
using System;
using System.Configuration;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Shared.Extensions;

namespace LorbeRel.Service.Settings.Storage.Configuration
{
    /// <summary>
    /// One stored entry that pairs a Guid with the time it was recorded.
    /// </summary>
    internal class PeriodicTasksTimeElement : ConfigurationElement
    {
        /// <summary>
        /// GetElementKey in the collection returns this Guid, so it identifies the entry within
        /// PeriodicTasksTimesCollection.
        /// </summary>
        [ConfigurationProperty("key", IsKey = true, IsRequired = true)]
        public Guid Key
        {
            get => (Guid)this["key"];
            set => this["key"] = value;
        }

        /// <summary>
        /// Required, so an entry written without a timestamp cannot be loaded.
        /// </summary>
        [ConfigurationProperty("timestamp", IsRequired = true)]
        public DateTime TimeStamp
        {
            get => (DateTime)this["timestamp"];
            set => this["timestamp"] = value;
        }
    }

    /// <summary>
    /// Each entry is read and written as an element named PeriodicTasksTime.
    /// </summary>
    [ConfigurationCollection(typeof(PeriodicTasksTimeElement),
        AddItemName = "PeriodicTasksTime")]
    internal class PeriodicTasksTimesCollection
        : ConfigurationElementCollection, IEnumerable<PeriodicTasksTimeElement>
    {
        public void Add(PeriodicTasksTimeElement element)
        {
            BaseAdd(element);
        }

        /// <summary>
        /// Exposes the protected BaseClear; calling Clear and then AddRange replaces the whole
        /// stored set.
        /// </summary>
        public new void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Adds elements one at a time in order, so if one add throws, the elements before it stay
        /// in the collection.
        /// </summary>
        public void AddRange(IEnumerable<PeriodicTasksTimeElement> elements)
        {
            foreach (var elem in elements)
            {
                BaseAdd(elem);
            }
        }

        /// <summary>
        /// Called by the framework for each entry it reads, giving it an empty element to fill from
        /// the file's attributes.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new PeriodicTasksTimeElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The cast throws if an element of another type is passed in.
            return ((PeriodicTasksTimeElement)element).Key;
        }

        IEnumerator<PeriodicTasksTimeElement> IEnumerable<PeriodicTasksTimeElement>.GetEnumerator()
        {
            // Walks the entries in index order and yields them already typed, so foreach and LINQ
            // need no casts.
            for (var i = 0; i < Count; i++)
            {
                yield return (PeriodicTasksTimeElement)BaseGet(i);
            }
        }
    }

    /// <summary>
    /// Each entry is read and written as an element named splittunnelingApp.
    /// </summary>
    [ConfigurationCollection(typeof(SplitTunnelingAppElement),
        AddItemName = "splittunnelingApp")]
    internal class SplitTunnelingAppCollection
        : ConfigurationElementCollection, IEnumerable<SplitTunnelingAppElement>
    {
        public void Add(SplitTunnelingAppElement element)
        {
            BaseAdd(element);
        }

        public new void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Elements are added in order; if one add throws, the elements added before it remain.
        /// </summary>
        public void AddRange(IEnumerable<SplitTunnelingAppElement> elements)
        {
            foreach (var elem in elements)
            {
                BaseAdd(elem);
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new SplitTunnelingAppElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Uses the element object itself as its key rather than one property such as Path, so
            // matching entries depends on ConfigurationElement equality.
            return (SplitTunnelingAppElement)element;
        }

        IEnumerator<SplitTunnelingAppElement> IEnumerable<SplitTunnelingAppElement>.GetEnumerator()
        {
            for (var i = 0; i < Count; i++)
            {
                // Yields entries in stored index order, typed as SplitTunnelingAppElement.
                yield return (SplitTunnelingAppElement)BaseGet(i);
            }
        }
    }

    internal class ServiceConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("killSwitchApps",
            IsRequired = false,
            IsDefaultCollection = true)]
        public KillSwitchAppsCollection KillSwitchApps
        {
            get => (KillSwitchAppsCollection)this["killSwitchApps"];
            set => this["killSwitchApps"] = value;
        }

        /// <summary>
        /// Required with no default, so a section without this attribute fails to load.
        /// </summary>
        [ConfigurationProperty("isKillSwitchEnabled",
            IsRequired = true)]
        public bool IsKillSwitchEnabled
        {
            get => (bool)this["isKillSwitchEnabled"];
            set => this["isKillSwitchEnabled"] = value;
        }

        /// <summary>
        /// Also required with no default; both kill switch flags must be present in the stored
        /// section.
        /// </summary>
        [ConfigurationProperty("isInternetKillSwitchEnabled",
            IsRequired = true)]
        public bool IsInternetKillSwitchEnabled
        {
            get => (bool)this["isInternetKillSwitchEnabled"];
            set => this["isInternetKillSwitchEnabled"] = value;
        }

        /// <summary>
        /// Optional; when the attribute is absent it reads as false.
        /// </summary>
        [ConfigurationProperty("internetKillSwitchInFullMode",
            IsRequired = false,
            IsDefaultCollection = false,
            DefaultValue = false)]
        public bool InternetKillSwitchInFullMode
        {
            get => (bool)this["internetKillSwitchInFullMode"];
            set => this["internetKillSwitchInFullMode"] = value;
        }

        [ConfigurationProperty("internetKillSwitchWhitelistApps",
            IsRequired = false,
            IsDefaultCollection = true)]
        public InternetKillSwitchWhitelistAppsCollection InternetKillSwitchWhitelistApps
        {
            get => (InternetKillSwitchWhitelistAppsCollection)this["internetKillSwitchWhitelistApps"];
            set => this["internetKillSwitchWhitelistApps"] = value;
        }

        /// <summary>
        /// Defaults to false, so split tunneling is off unless the attribute is written.
        /// </summary>
        [ConfigurationProperty("splitTunnelingEnabled",
            DefaultValue = false)]
        public bool SplitTunnelingEnabled
        {
            get => (bool)this["splitTunnelingEnabled"];
            set => this["splitTunnelingEnabled"] = value;
        }

        /// <summary>
        /// Reads as VpnDisabledForApps when the attribute is absent.
        /// </summary>
        [ConfigurationProperty("serviceSplitTunnelingMode",
            DefaultValue = ServiceSplitTunnelingMode.VpnDisabledForApps)]
        public ServiceSplitTunnelingMode ServiceSplitTunnelingMode
        {
            get => (ServiceSplitTunnelingMode)this["serviceSplitTunnelingMode"];
            set => this["serviceSplitTunnelingMode"] = value;
        }

        [ConfigurationProperty("splitTunnelingApps",
            IsRequired = false,
            IsDefaultCollection = true)]
        public SplitTunnelingAppCollection SplitTunnelingApps
        {
            get => (SplitTunnelingAppCollection)this["splitTunnelingApps"];
            set => this["splitTunnelingApps"] = value;
        }

        [ConfigurationProperty("periodicTasksTimesCollection",
            IsRequired = false,
            IsDefaultCollection = true)]
        public PeriodicTasksTimesCollection PeriodicTasksTimesCollection
        {
            get => (PeriodicTasksTimesCollection)this["periodicTasksTimesCollection"];
            set => this["periodicTasksTimesCollection"] = value;
        }

        [ConfigurationProperty("isLocalNetworkBlockEnabled", IsRequired = true, DefaultValue = false)]
        public bool IsLocalNetworkBlockEnabled
        {
            get => (bool)this["isLocalNetworkBlockEnabled"];
            set => this["isLocalNetworkBlockEnabled"] = value;
        }

        /// <summary>
        /// Unlike the other flags, this one defaults to true when absent.
        /// </summary>
        [ConfigurationProperty("canSendAnonymousData",
            DefaultValue = true)]
        public bool CanSendAnonymousData
        {
            get => (bool)this["canSendAnonymousData"];
            set => this["canSendAnonymousData"] = value;
        }

        /// <summary>
        /// Reads as the literal "default" when no channel has been stored.
        /// </summary>
        [ConfigurationProperty("updateChannel",
            DefaultValue = "default")]
        public string UpdateChannel
        {
            get => (string)this["updateChannel"];
            set => this["updateChannel"] = value;
        }

        [ConfigurationProperty("allowIncomingConnections",
            DefaultValue = false)]
        public bool AllowIncomingConnections
        {
            get => (bool)this["allowIncomingConnections"];
            set => this["allowIncomingConnections"] = value;
        }

        [ConfigurationProperty("shouldShowDashboard",
            DefaultValue = false)]
        public bool ShouldShowDashboard
        {
            get => (bool)this["shouldShowDashboard"];
            set => this["shouldShowDashboard"] = value;
        }
    }

    /// <summary>
    /// One split tunneling app. All four attributes are required and none is marked as a key, so an
    /// entry missing any one of them cannot be loaded.
    /// </summary>
    internal class SplitTunnelingAppElement : ConfigurationElement
    {
        [ConfigurationProperty("path",
            IsKey = false,
            IsRequired = true)]
        public string Path
        {
            get => (string)this["path"];
            set => this["path"] = value;
        }

        [ConfigurationProperty("appType",
            IsKey = false,
            IsRequired = true)]
        public AppType AppType
        {
            // Stored as text and converted back to the AppType enum when read.
            get => (AppType)this["appType"];
            set => this["appType"] = value;
        }

        [ConfigurationProperty("name",
            IsKey = false,
            IsRequired = true)]
        public string Name
        {
            get => (string)this["name"];
            set => this["name"] = value;
        }

        /// <summary>
        /// Required, so the attribute has to be written even when the app has no arguments.
        /// </summary>
        [ConfigurationProperty("startupArgs",
            IsKey = false,
            IsRequired = true)]
        public string StartupArgs
        {
            get => (string)this["startupArgs"];
            set => this["startupArgs"] = value;
        }
    }
}
