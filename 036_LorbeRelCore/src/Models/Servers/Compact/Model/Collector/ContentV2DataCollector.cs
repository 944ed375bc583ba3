using System.Collections.Generic;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Collector;

/// <summary>
/// A server list split into shared lookup tables plus one list per server field; the per-server
/// lists are parallel, so index i of each describes the same server.
/// </summary>
public class ContentV2DataCollector
{
    public StringTable StringTable { get; set; } = new StringTable();

    public InstanceTable<ServerMetadata[]> MetaDataTable { get; set; } = null!;
    public InstanceTable<ServerTechnologyV2[]> TechnologiesTable { get; set; } = null!;
    public InstanceTable<ServerSpecification> SpecificationValuesTable { get; set; } = null!;
    public InstanceTable<ServerSpecification[]> SpecificationTable { get; set; } = null!;
    public InstanceTable<int[]> GroupTable { get; set; } = null!;

    public Contracts.ServerGroup[] Groups { get; set; } = [];
    public ServerTechnology[] Technologies { get; set; } = [];
    public CompactLocation Locations { get; set; } = null!;

    public List<int> Ids { get; set; } = [];
    public List<string> Names { get; set; } = [];
    public List<string> HostNames { get; set; } = [];
    public List<int> Techs { get; set; } = [];
    public List<int> LocationIds { get; set; } = [];
    public List<int> GroupIds { get; set; } = [];
    public List<int> Loads { get; set; } = [];
    public List<int> SpecIds { get; set; } = [];
    public List<int> Statuses { get; set; } = [];
    public List<string> Ips { get; set; } = [];
}
