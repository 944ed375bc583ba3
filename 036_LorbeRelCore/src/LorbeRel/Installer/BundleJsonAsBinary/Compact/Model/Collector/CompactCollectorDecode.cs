/*
 * Rebuilds a ContentV2DataCollector from a ServerListPayloadCompact in two parts: one part decodes
 * IP addresses, the string table and, on request, server names and host names, and the other
 * decodes the integer columns and rebuilds the instance tables. ToServerCollector waits for both,
 * then copies the names, host names, IPs and string table from the first part into the collector
 * built by the second. Neither async method contains an await, so each runs to completion when it
 * is called and Task.WhenAll only joins finished tasks. Instance tables are restored from their
 * keys alone, using the same comma-joined int form that the encoder produces.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;
using LorbeRel.Core.Models.Servers.Compact.Model.Collector;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Collector;

public static class CompactCollectorDecode
{
    /// <summary>
    /// When decodeNames is false, Names and HostNames end up empty while the other columns keep one
    /// entry per server.
    /// </summary>
    public static async Task<ContentV2DataCollector> ToServerCollector(this ServerListPayloadCompact compactData, bool decodeNames)
    {
        ServerDataCompact serverDataCompact = compactData.ServerData;

        Task<SecondaryTaskData> taskDecodeNames = SecondaryTaskData.GetCompactNamesDataAsync(compactData.Names, compactData.ServerData.Ips, compactData.Strings, decodeNames);
        Task<ContentV2DataCollector> collectorTaskAsync = BuildServerCollectorAsync(compactData, serverDataCompact);

        await Task.WhenAll(taskDecodeNames, collectorTaskAsync);

        SecondaryTaskData secondaryData = taskDecodeNames.Result;
        ContentV2DataCollector collector = collectorTaskAsync.Result;
        
        (collector.Names, collector.HostNames, collector.Ips, collector.StringTable) = secondaryData;
        return collector;
    }
    
    private static async Task<ContentV2DataCollector> BuildServerCollectorAsync(ServerListPayloadCompact compactData, ServerDataCompact serverData)
    {
        // One reader is shared by every decode in this method, and the names part creates its own,
        // so the two parts never share a reader.
        RsvIntReader readerContext = new RsvIntReader();
        return new ContentV2DataCollector
        {
            Groups = compactData.Groups,
            Locations = compactData.Locations,
            Ids = RsvDecode.DecodeRsvInts(serverData.Ids, readerContext, true).ToList(),
            Loads = RsvDecode.DecodeRsvInts(serverData.Loads, readerContext, false).ToList(),
            Techs = RsvDecode.DecodeRsvInts(serverData.Techs, readerContext, true).ToList(),
            Statuses = RsvDecode.DecodeRsvInts(serverData.Statuses, readerContext, true).ToList(),
            GroupIds = RsvDecode.DecodeRsvInts(serverData.GroupIds, readerContext, true).ToList(),
            SpecIds = RsvDecode.DecodeRsvInts(serverData.SpecIds, readerContext, true).ToList(),
            LocationIds = RsvDecode.DecodeRsvInts(serverData.LocationIds, readerContext, true).ToList(),
            MetaDataTable = BuildInstanceTable<ServerMetadata[]>(compactData.ServerData.MetaDataTable, readerContext),
            TechnologiesTable = BuildInstanceTable<ServerTechnologyV2[]>(compactData.ServerData.TechnologiesTable, readerContext),
            SpecificationValuesTable = BuildInstanceTable<ServerSpecification>(compactData.ServerData.SpecificationValuesTable, readerContext),
            SpecificationTable = BuildInstanceTable<ServerSpecification[]>(compactData.ServerData.SpecificationTable, readerContext),
            GroupTable = BuildInstanceTable<int[]>(compactData.ServerData.GroupTable, readerContext),
            Technologies = compactData.Technologies
        };
    }
    
    private static InstanceTable<T> BuildInstanceTable<T>(string metaDataItems, RsvIntReader rsvIntReader)
    {
        // Entries are separated by '|', and each is decoded and re-joined with commas to recreate
        // the key string the encoder built for that instance.
        var serverMetadataKeys = metaDataItems.Split('|')
            .SelectToArray(commaSeparatedInts => RsvMappedKey(commaSeparatedInts, rsvIntReader));

        // The mapper ignores its argument and returns "", because this table is filled only from
        // stored keys through AddBulk and not from instances.
        InstanceTable<T> instanceTable = new InstanceTable<T>(_ => "");
        instanceTable.AddBulk(serverMetadataKeys);
        
        return instanceTable;
    }

    private static string RsvMappedKey(string commaSeparatedInts, RsvIntReader rsvIntReader)
    {
        return string.Join(',', RsvDecode.DecodeRsvInts(commaSeparatedInts, rsvIntReader, false));
    }
}

/// <summary>
/// Carries the results of the names part so ToServerCollector can deconstruct them into the
/// collector in one assignment.
/// </summary>
internal record struct SecondaryTaskData(
    List<string> Names,
    List<string> HostNames, 
    List<string> Ips,
    StringTable StringTable)
{
    public static async Task<SecondaryTaskData> GetCompactNamesDataAsync(ServerNamesCompact serverNamesCompact, string ipsRsvEncoded, string[] stringsTableItems, bool decodeNames)
    {
        RsvIntReader readerContext = new RsvIntReader();

        // IPs are stored as longs and turned into strings by CollectorDecode.LongToIpString, one
        // per server.
        long[] decodedIpv = RsvDecode.DecodeRsvLongs(ipsRsvEncoded, true);
        List<string> ipv4List = new List<string>(decodedIpv.Length);
        ipv4List.AddRange(decodedIpv.SelectToArray(CollectorDecode.LongToIpString));
        
        StringTable stringTable = BuildStringTable(stringsTableItems);

        // Skips name decoding while still returning IPs and the string table, which the rest of
        // the collector needs.
        if (!decodeNames)
        {
            return new SecondaryTaskData([], [], ipv4List, stringTable);
        }

        var names = BuildServerNames(serverNamesCompact, readerContext).ToList();
        var hostNames = BuildFullHostNames(serverNamesCompact, readerContext).ToList();
        
        return new SecondaryTaskData(names, hostNames, ipv4List, stringTable);
    }

    private static string[] BuildServerNames(ServerNamesCompact serverNames, RsvIntReader rsvIntReader)
    {
        return serverNames.Names.DecodeNames(serverNames.LengthNames, rsvIntReader);
    }
    
    private static IEnumerable<string> BuildFullHostNames(ServerNamesCompact serverNames, RsvIntReader rsvIntReader)
    {
        string[] hostNames = serverNames.HostNames.DecodeNames(serverNames.LengthHostNames, rsvIntReader);
        string domain = serverNames.Domain;
        
        // The shared domain is appended to each stored host part, so "a1" with domain ".example"
        // gives "a1.example".
        return hostNames.Select((string host) => host + domain);
    }
    
    private static StringTable BuildStringTable(string[] compactDataStrings)
    {
        // Sized to the item count up front, then filled in stored order so positions match the ids
        // written by the encoder.
        StringTable stringTable = new StringTable(compactDataStrings.Length);
        stringTable.AddBulk(compactDataStrings);
        
        return stringTable;
    }
}
