/*
 * Serializable shape of a compact server list snapshot. Shared lists stay as objects, while
 * per-server and per-location columns are packed into strings.
 */
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model
{
    public class ServerListPayloadCompact
    {
        public ServerDataCompact? ServerData { get; set; }
        public CompactLocation Locations { get; set; } = null!;
        public string[] Strings { get; set; } = Array.Empty<string>();
        public ServerGroup[] Groups { get; set; } = Array.Empty<ServerGroup>();
        public ServerTechnology[] Technologies { get; set; } = Array.Empty<ServerTechnology>();
        public ServerNamesCompact Names { get; set; } = new();
    }

    /// <summary>
    /// Lats, Longs, CityNames and CountryCodes are pipe-separated text. CountryIds, CountryNames,
    /// CityIds and LocationIds are RSV-encoded integers, and CountryNames holds string-table
    /// indexes.
    /// </summary>
    public class CompactLocation
    {
        public string? Lats { get; set; }
        public string? Longs { get; set; }
        public string? CountryIds { get; set; }
        public string? CountryNames { get; set; }
        public string? CountryCodes { get; set; }
        public string? CityNames { get; set; }
        public string? CityIds { get; set; }
        public string? LocationIds { get; set; }
    }

    /// <summary>
    /// The table fields hold instance table keys, and the rest are RSV-encoded per-server columns.
    /// Ips holds IPv4 addresses packed into longs by ConvertIPToLong.
    /// </summary>
    public class ServerDataCompact
    {
        public string? GroupTable { get; set; }
        public string? MetaDataTable { get; set; }
        public string? TechnologiesTable { get; set; }
        public string? SpecificationValuesTable { get; set; }
        public string? SpecificationTable { get; set; }
        public string? Ids { get; set; }
        public string? Ips { get; set; }
        public string? Loads { get; set; }
        public string? Techs { get; set; }
        public string? LocationIds { get; set; }
        public string? GroupIds { get; set; }
        public string? SpecIds { get; set; }
        public string? Statuses { get; set; }
    }

    /// <summary>
    /// Names and HostNames are prefix-minified, with their lengths kept in LengthNames and
    /// LengthHostNames. Domain is the suffix shared by all host names, which is cut from each host
    /// name before minifying.
    /// </summary>
    public class ServerNamesCompact
    {
        public string Names { get; set; } = string.Empty;
        public string HostNames { get; set; } = string.Empty;
        public string Domain { get; set; } = string.Empty;
        public string LengthNames { get; set; } = string.Empty;
        public string LengthHostNames { get; set; } = string.Empty;
    }
}
