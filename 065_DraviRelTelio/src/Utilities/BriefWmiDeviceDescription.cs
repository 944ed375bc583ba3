/*
 * Compact, JSON-ready snapshot of a Win32_NetworkAdapter WMI object, with short property names and
 * booleans stored as 1 or 0. Build reads each property through WmiObjWrapper, so a missing or null
 * property becomes 0, false or null instead of throwing.
 */
using System;
using System.Management;
using Newtonsoft.Json;

namespace DraviRel.Telio.Utilities
{
    public class BriefWmiDeviceDescription
    {
        // Integer
        // Interface index of the network adapter.
        [JsonProperty("index")] public int Index;

        // String
        // Description of the adapter.
        [JsonProperty("desc")] public string Description;

        // General information - seems to be an alias for
        // the Description property.
        [JsonProperty("name")] public string Name;

        // Name of the adapter, as it will appear in ipconfig
        // listings, for example.
        [JsonProperty("netId")] public string NetConnectionID;

        // Boolean 1/0
        [JsonProperty("enabled")] public int NetEnabled;

        // Boolean 1/0
        [JsonProperty("physical")] public int PhysicalAdapter;

        // Boolean 1/0
        [JsonProperty("installed")] public int Installed;


        /// <summary>
        /// Index comes from InterfaceIndex, not the Index property, so it matches the interface
        /// index that WmiDns.Setup and WmiIp.SetIp take; the uint is cast to int, and each boolean
        /// maps true to 1 and false to 0.
        /// </summary>
        public static BriefWmiDeviceDescription Build(WmiObjWrapper netObj) => new BriefWmiDeviceDescription
        {
            Index = (int)netObj.Uint32Key("InterfaceIndex"),
            Description = netObj.StringKey("Description"),
            Name = netObj.StringKey("Name"),
            NetConnectionID = netObj.StringKey("NetConnectionID"),
            NetEnabled = netObj.BoolKey("NetEnabled") ? 1 : 0,
            Installed = netObj.BoolKey("Installed") ? 1 : 0,
            PhysicalAdapter = netObj.BoolKey("PhysicalAdapter") ? 1 : 0
        };
    }
}
