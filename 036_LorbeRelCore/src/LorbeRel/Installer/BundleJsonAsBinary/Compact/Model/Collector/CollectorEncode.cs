/*
 * Converts a server list payload into a ContentV2DataCollector of parallel per-server columns,
 * where repeated nested structures are stored as ids from instance tables. Each instance table is
 * given a mapper that turns an instance into a sequence of ints, which CreateInstanceTable joins
 * with commas into a string key. Outer tables refer to inner ones: technologies include a metadata
 * table id, and specification arrays list specification value ids. Strings are replaced by ids
 * from the collector's StringTable. Servers are sorted by name before any column is filled, and
 * locations are encoded last into delimited strings.
 */
using System.Globalization;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Compact.Model.Collector;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Collector;

/// <summary>
/// Builds the collector side of the compact encoding; all state lives in the ContentV2DataCollector
/// it creates.
/// </summary>
public static class CollectorEncode
{
	/// <summary>
	/// Tables are created before any server is processed, because CompactServerData and the nested
	/// mappers look them up through the same collector.
	/// </summary>
	public static ContentV2DataCollector ToServerCollector(ServerListPayload payload)
	{
		ContentV2DataCollector dataCollector = new ContentV2DataCollector();
		// Each lambda captures dataCollector, so nested lookups, such as technologies asking for
		// metadata ids, use this collector's tables and string table.
		dataCollector.MetaDataTable = CreateInstanceTable<ServerMetadata[]>((ServerMetadata[] it) => MetadataIds(dataCollector, it));
		dataCollector.TechnologiesTable = CreateInstanceTable<ServerTechnologyV2[]>((ServerTechnologyV2[] it) => TechnologyId(dataCollector, it));
		dataCollector.SpecificationValuesTable = CreateInstanceTable<ServerSpecification>((ServerSpecification it) => ServerSpecificationId(dataCollector, it));
		dataCollector.SpecificationTable = CreateInstanceTable<ServerSpecification[]>((ServerSpecification[] it) => SpecificationArrayId(dataCollector, it));
		// A group id array is its own key, so [3, 7] becomes "3,7".
		dataCollector.GroupTable = CreateInstanceTable<int[]>((int[] it) => it);
		// This reorders the caller's payload.Servers as well, and it fixes the row order shared by
		// every per-server column added below.
		payload.Servers = payload.Servers.OrderBy((ServerV2 s) => s.Name).ToArray();
		ContentV2DataCollector content = dataCollector;
		content.Groups = payload.Groups;
		content.Technologies = payload.Technologies;
		foreach (ServerV2 item in payload.Servers)
		{
			CompactServerData(item, content);
		}
		// Country names go through the same StringTable as the server data, so they share ids with
		// strings added earlier.
		content.Locations = BuildLocationTable(payload.Locations, content.StringTable);
		return content;
	}

	private static IEnumerable<int> SpecificationArrayId(ContentV2DataCollector dataCollector, ServerSpecification[] specs)
	{
		InstanceTable<ServerSpecification> specsTable = dataCollector.SpecificationValuesTable;
		for (int i = 0; i < specs.Length; i++)
		{
			ServerSpecification serverSpecification = specs[i];
			// The key of a specification array is the list of its value-table ids, so two arrays
			// holding equal specifications in the same order get the same key.
			yield return specsTable[serverSpecification];
		}
	}

	private static IEnumerable<int> ServerSpecificationId(ContentV2DataCollector dataCollector, ServerSpecification spec)
	{
		StringTable stringTable = dataCollector.StringTable;
		// Key layout is id, identifier string id, title string id, then an (id, string id) pair
		// per value; a specification with two values yields 3 + 4 = 7 ints.
		yield return spec.Id;
		yield return stringTable[spec.Identifier];
		yield return stringTable[spec.Title];
		Value[] values = spec.Values;
		for (int i = 0; i < values.Length; i++)
		{
			Value value = values[i];
			yield return value.Id;
			yield return stringTable[value.ValueValue];
		}
	}

	/// <summary>
	/// Appends one entry to every per-server column, so all columns stay the same length and index
	/// i always refers to the i-th server in name order.
	/// </summary>
	private static void CompactServerData(ServerV2 server, ContentV2DataCollector dataCollector)
	{
		dataCollector.Ids.Add(server.Id);
		dataCollector.Names.Add(server.Name);
		dataCollector.HostNames.Add(server.HostName);
		int techValue = dataCollector.TechnologiesTable[server.Technologies];
		dataCollector.Techs.Add(techValue);
		// Only the first location id is kept, and a server with an empty LocationIDs fails here.
		int humanReadableLocation = server.LocationIDs[0];
		dataCollector.LocationIds.Add(humanReadableLocation);
		int groupValue = dataCollector.GroupTable[server.GroupIDs];
		dataCollector.GroupIds.Add(groupValue);
		dataCollector.Loads.Add(server.Load);
		int specValue = dataCollector.SpecificationTable[server.Specifications];
		dataCollector.SpecIds.Add(specValue);
		dataCollector.Statuses.Add((int)server.Status);
		dataCollector.Ips.Add(server.Station);
	}

	private static CompactLocation BuildLocationTable(ServerLocation[] collectorLocations, StringTable stringTable)
	{
		// Lat and Long use the invariant culture so the decimal separator is always '.', which
		// keeps it apart from the '|' separator on any machine locale.
		CompactLocation compactLocation = new CompactLocation
		{
			LocationIds = collectorLocations.SelectToArray((ServerLocation loc) => loc.Id).EncodeRsv(false),
			Lats = collectorLocations.Select((ServerLocation loc) => loc.Lat.ToString(CultureInfo.InvariantCulture)).JoinStrings('|'),
			Longs = collectorLocations.Select((ServerLocation loc) => loc.Long.ToString(CultureInfo.InvariantCulture)).JoinStrings('|'),
			CountryIds = collectorLocations.SelectToArray((ServerLocation loc) => loc.Country.Id).EncodeRsv(false),
			CountryNames = collectorLocations.SelectToArray((ServerLocation loc) => stringTable[loc.Country.Name]).EncodeRsv(true),
			CountryCodes = collectorLocations.SelectToArray((ServerLocation loc) => loc.Country.Code).JoinStrings('|'),
			CityNames = collectorLocations.SelectToArray((ServerLocation loc) => loc.Country.Region.City).JoinStrings('|'),
			CityIds = collectorLocations.SelectToArray((ServerLocation loc) => loc.Country.Region.Id).EncodeRsv(false)
		};
		return compactLocation;
	}

	private static IEnumerable<int> MetadataIds(ContentV2DataCollector v2DataCollector, ServerMetadata[] metadataItems)
	{
		StringTable stringTable = v2DataCollector.StringTable;
		foreach (ServerMetadata serverMetadata in metadataItems)
		{
			// Two ints per metadata entry: name string id, then value string id.
			yield return stringTable[serverMetadata.Name];
			yield return stringTable[serverMetadata.Value];
		}
	}
	private static IEnumerable<int> TechnologyId(ContentV2DataCollector dataCollector, ServerTechnologyV2[] technologies)
	{
		InstanceTable<ServerMetadata[]> metadataIds = dataCollector.MetaDataTable;
		foreach (ServerTechnologyV2 technology in technologies)
		{
			// Three ints per technology: id, status as int, and the metadata table id for its
			// metadata array.
			yield return technology.Id;
			yield return (int)technology.Status;
			int metaDataId = (metadataIds)[technology.Metadata];
			yield return metaDataId;
		}
	}

	private static InstanceTable<T> CreateInstanceTable<T>(Func<T, IEnumerable<int>> instanceMapper)
	{
		// A mapper yielding 5 and 12 produces the key "5,12"; an empty sequence produces "".
		return new InstanceTable<T>((T t) => string.Join(",", instanceMapper(t)));
	}
}
