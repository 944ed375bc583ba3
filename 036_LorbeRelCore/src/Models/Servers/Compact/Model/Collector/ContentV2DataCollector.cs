/*
 * Gathers a server list's data for the compact snapshot: ten column lists, a string table, five
 * nullable instance tables, and the full group, technology and location sets. It holds no logic,
 * so whoever fills it must keep the columns aligned.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model;

namespace LorbeRel.Core.Models.Servers.Compact.Model.Collector;

/// <summary>
/// A server list taken apart for the compact snapshot: one parallel list per server field (index i
/// is server i) and interning tables for the nested values the servers share.
/// </summary>
public class ContentV2DataCollector
{
    /// <summary>
    /// Every column must gain exactly one entry per server, in the same order, or index i would mix
    /// fields of different servers.
    /// </summary>
    public List<int> Ids { get; set; } = new List<int>();

    public List<string> Names { get; set; } = new List<string>();

    public List<string> HostNames { get; set; } = new List<string>();

    public List<string> Ips { get; set; } = new List<string>();

    public List<int> Techs { get; set; } = new List<int>();

    public List<int> LocationIds { get; set; } = new List<int>();

    public List<int> GroupIds { get; set; } = new List<int>();

    public List<int> Loads { get; set; } = new List<int>();

    public List<int> SpecIds { get; set; } = new List<int>();

    public List<int> Statuses { get; set; } = new List<int>();

    public StringTable StringTable { get; set; } = new StringTable();

    /// <summary>
    /// The instance tables start null, unlike StringTable, which exists from construction, so they
    /// must be assigned before use.
    /// </summary>
    public InstanceTable<ServerMetadata[]>? MetaDataTable { get; set; }

    public InstanceTable<ServerTechnologyV2[]>? TechnologiesTable { get; set; }

    public InstanceTable<ServerSpecification>? SpecificationValuesTable { get; set; }

    public InstanceTable<ServerSpecification[]>? SpecificationTable { get; set; }

    public InstanceTable<int[]>? GroupTable { get; set; }

    public Contracts.ServerGroup[] Groups { get; set; } = Array.Empty<Contracts.ServerGroup>();

    public ServerTechnology[] Technologies { get; set; } = Array.Empty<ServerTechnology>();

    /// <summary>
    /// Starts null despite its non-nullable type, so it must be set before anything reads it.
    /// </summary>
    public CompactLocation Locations { get; set; } = null!;
}
