/*
 * Server record whose version, virtual flag and entry country are read from its list of
 * specifications. Each lookup finds the first specification whose identifier matches a fixed key,
 * ignoring case. It then reads that specification's values, and the null-conditional chain turns a
 * missing specification or value list into a null or false result.
 */
using System.Linq;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Core.Models.Servers;

public class Server
{
    private const string VirtualServiceSpecificationIdentifier = "virtual_location";
    private const string VersionSpecificationIdentifier = "version";
    private const string EntryCountryCodeSpecificationIdentifier = "entry_location_country_code";

    public int Id { get; set; }

    public string Name { get; set; }

    public string Station { get; set; }

    public string HostName { get; set; }

    public int Load { get; set; }

    public Status Status { get; set; }

    /// <summary>
    /// Returns the first value of the "version" specification, or null when no such specification
    /// or value exists.
    /// </summary>
    public string Version()
    {
        return Specifications?
            .FirstOrDefault(s => s.Identifier.EqualsIgnoringCase(VersionSpecificationIdentifier))?
            .Values?
            .FirstOrDefault()?.ValueValue;
    }

    /// <summary>
    /// True only when a "virtual_location" specification exists and any of its values equals
    /// "true", ignoring case. A missing specification makes the chain null, which the `is true`
    /// test turns into false.
    /// </summary>
    public bool IsVirtual()
    {
        return Specifications?
                .FirstOrDefault(x => x.Identifier.EqualsIgnoringCase(VirtualServiceSpecificationIdentifier))?
                .Values?
                .Any(x => x.ValueValue.EqualsIgnoringCase("true")) is true;
    }

    /// <summary>
    /// Same lookup as Version, keyed on the entry country code specification.
    /// </summary>
    public string EntryCountryCode()
    {
        return Specifications?
            .FirstOrDefault(s => s.Identifier.EqualsIgnoringCase(EntryCountryCodeSpecificationIdentifier))?
            .Values?
            .FirstOrDefault()?.ValueValue;
    }

    /// <summary>
    /// The array properties start empty, so the specification lookups only see null if a caller
    /// assigns null.
    /// </summary>
    public ServerLocation[] Locations { get; set; } = [];

    public ServerTechnology[] Technologies { get; set; } = [];

    public ServerSpecification[] Specifications { get; set; } = [];

    public LorbeRel.Core.Models.Servers.Contracts.ServerGroup[] Groups { get; set; } = [];
}
