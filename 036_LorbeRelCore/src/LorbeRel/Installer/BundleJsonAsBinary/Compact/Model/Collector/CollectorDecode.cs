/*
 * Rebuilds a full ServerListPayload from a collector that holds its data as shared instance
 * tables, per-server index columns and a string table. Each instance table stores its rows as
 * comma-separated integer keys. DecodeInstanceTable parses those keys, and a per-table function
 * maps the integers to objects, resolving strings through the StringTable. Metadata rows are
 * decoded before technology rows, and specification values before specification sets, because the
 * later rows hold indexes into the earlier ones. Each server then picks its technologies, groups
 * and specifications by row index, and locations are decoded from parallel RSV and pipe-separated
 * lists.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Compact.Model.Compact.LongValues;
using LorbeRel.Core.Models.Servers.Contracts;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;
using LorbeRel.Core.Models.Servers.Compact.Model.Collector;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Collector
{
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using ContentV2DataCollector = LorbeRel.Core.Models.Servers.Compact.Model.Collector.ContentV2DataCollector;

    public static class CollectorDecode
    {
        /// <summary>
        /// Decoding runs in two stages: CompactCollectorDecode first expands the compact payload
        /// into a collector, then the collector is turned into server objects. decodeNames is
        /// passed to both stages.
        /// </summary>
        public static async Task<ServerListPayload?> ToServerListPayload(this ServerListPayloadCompact compactPayload, bool decodeNames = true)
        {
            var serverCollector = await CompactCollectorDecode.ToServerCollector(compactPayload, decodeNames);
            return serverCollector.ToServerListPayload(decodeNames);
        }

        public static ServerListPayload ToServerListPayload(this ContentV2DataCollector dataCollector, bool decodeNames = true)
        {
            var serverCount = dataCollector.Ids.Count;
            // The tables are built in dependency order: technology triples point at metadata rows,
            // and specification sets point at specification value rows, so those tables must be
            // decoded first.
            var metadataEntries = BuildMetadataTable(dataCollector.MetaDataTable, dataCollector.StringTable);
            var techEntries = BuildTechTable(dataCollector.TechnologiesTable, metadataEntries);
            var serverSpecValues = BuildSpecValues(dataCollector.SpecificationValuesTable, dataCollector.StringTable);
            var serverSpecValuesArray = BuildSpecArray(dataCollector.SpecificationTable, serverSpecValues);
            var groupIds = BuildGroupTable(dataCollector.GroupTable);

            // Servers are indexed from 0 to Ids.Count-1, and every per-server column is read at
            // that same index. Each column must therefore have at least Ids.Count entries.
            var servers = Enumerable.Range(0, serverCount).Select(i => ExtractCollectorDataForServer(i, dataCollector, techEntries, groupIds, serverSpecValuesArray, decodeNames)).ToArray();

            // One reader is shared by all four RSV location columns decoded in ExtractLocations.
            var rsvIntReader = new RsvIntReader();
            return new()
            {
                Servers = servers,
                Technologies = dataCollector.Technologies,
                Groups = dataCollector.Groups,
                Locations = ExtractLocations(dataCollector.Locations, dataCollector.StringTable, rsvIntReader)
            };
        }

        private static ServerSpecification[][] BuildSpecArray(InstanceTable<ServerSpecification[]>? specsArray, ServerSpecification[] serverSpecValues)
        {
            return DecodeInstanceTable(specsArray, x => DecodeSpecArrray(x, serverSpecValues));
        }

        /// <summary>
        /// Each integer is a row index into the decoded specification values, so [0, 2] yields the
        /// first and third rows. The same objects are returned, which means servers that use the
        /// same value row share its instance.
        /// </summary>
        private static ServerSpecification[] DecodeSpecArrray(int[] ids, ServerSpecification[] serverSpecValues)
        {
            return ids.SelectToArray(i => serverSpecValues[i]);
        }

        private static ServerSpecification[] BuildSpecValues(InstanceTable<ServerSpecification>? specValuesTable, StringTable stringTable)
        {
            return DecodeInstanceTable(specValuesTable, x => DecodeSpecValue(x, stringTable));
        }

        /// <summary>
        /// Row layout is: id, identifier string index, title string index, then (value id, value
        /// string index) pairs. For [5, 10, 11, 1, 20, 2, 21] this gives Id 5, identifier and title
        /// from strings 10 and 11, and values (1, string 20) and (2, string 21). A row of only
        /// three numbers yields an empty Values array.
        /// </summary>
        private static ServerSpecification DecodeSpecValue(int[] ints, StringTable stringTable)
        {
            ServerSpecification entry = new()
            {
                Id = ints[0],
                Identifier = stringTable[ints[1]],
                Title = stringTable[ints[2]]
            };

            var valueList = new List<Value>();
            for (int i = 3; i < ints.Length; i += 2)
            {
                Value valueEntry = new()
                {
                    Id = ints[i],
                    ValueValue = stringTable[ints[i + 1]]
                };
                valueList.Add(valueEntry);
            }

            entry.Values = valueList.ToArray();
            return entry;
        }

        private static ServerLocation[] ExtractLocations(CompactLocation? locations, StringTable stringTable, RsvIntReader rsvIntReader)
        {
            // Country names come back as string-table indexes and are RLE-decoded, while the three
            // id lists are read without RLE decoding. All lists are parallel by location index.
            var countryNames = locations.CountryNames.DecodeRsvInts(rsvIntReader);
            var cityIds = locations.CityIds.DecodeRsvInts(rsvIntReader, false);
            var locationIds = locations.LocationIds.DecodeRsvInts(rsvIntReader, false);
            var counrtyIds = locations.CountryIds.DecodeRsvInts(rsvIntReader, false);

            // Coordinates are parsed with the invariant culture, so they must be written with a dot
            // as the decimal separator.
            var lats = locations.Lats.Split('|').SelectToArray(s => double.Parse(s, CultureInfo.InvariantCulture));
            var longs = locations.Longs.Split('|').SelectToArray(s => double.Parse(s, CultureInfo.InvariantCulture));

            // The output length is taken from the city id count, so every other list, including
            // the pipe-separated ones, must have at least that many entries.
            var serverLocations = new ServerLocation[cityIds.Length];

            var subNames = locations.CityNames.Split('|');
            var countryCodes = locations.CountryCodes.Split('|');

            for (var i = 0; i < cityIds.Length; i++)
            {
                var location = locationIds[i];
                var counrty = counrtyIds[i];
                var countryName = stringTable[countryNames[i]];
                var countryCode = countryCodes[i];

                // Id is the location id. Country id, name and code form the Country, and the city
                // id and city name go into the Region nested inside it.
                var serverLocation = new ServerLocation
                {
                    Id = location,
                    Lat = lats[i],
                    Long = longs[i],
                    Country = new()
                    {
                        Id = counrty,
                        Name = countryName,
                        Code = countryCode,
                        Region = new()
                        {
                            Id = cityIds[i],
                            City = subNames[i]
                        }
                    }
                };
                serverLocations[i] = serverLocation;
            }

            return serverLocations;
        }

        /// <summary>
        /// Group rows need no mapping: each row's parsed integers are used directly as that row's
        /// group id list.
        /// </summary>
        private static int[][] BuildGroupTable(InstanceTable<int[]>? dataCollectorGroupTable)
        {
            return DecodeInstanceTable(dataCollectorGroupTable, i => i);
        }

        private static ServerV2 ExtractCollectorDataForServer(int index, ContentV2DataCollector dataCollector, ServerTechnologyV2[][] techEntries, int[][] groupIds, ServerSpecification[][] serverSpecValuesArray, bool decodeNames)
        {
            // Status is stored as its integer value and cast back to the enum.
            var status = (Status)dataCollector.Statuses[index];

            var ips = dataCollector.Ips[index];
            var id = dataCollector.Ids[index];

            // When decodeNames is false, Name and HostName are set to empty strings instead of
            // being read from the collector.
            var name = decodeNames ? dataCollector.Names[index] : string.Empty;
            var hostName = decodeNames ? dataCollector.HostNames[index] : string.Empty;

            var techEntryIndex = dataCollector.Techs[index];
            var load = dataCollector.Loads[index];

            // Techs, GroupIds and SpecIds hold row indexes into the shared tables, not the data
            // itself. Servers with the same row index therefore get the same array instance, and
            // changing one server's Technologies, GroupIDs or Specifications array changes it for
            // all of them.
            var techEntry = techEntries[techEntryIndex];

            var groupsForIndex = dataCollector.GroupIds[index];
            var groupsIds = groupIds[groupsForIndex];

            var specsForIndex = dataCollector.SpecIds[index];
            var specs = serverSpecValuesArray[specsForIndex];

            var server = new ServerV2();
            server.Id = id;
            server.Status = status;
            server.Load = load;
            server.Name = name;
            server.HostName = hostName;
            server.Station = ips;
            server.Technologies = techEntry;
            server.GroupIDs = groupsIds;
            // Each server gets exactly one location id, wrapped in a one-element array.
            server.LocationIDs = new[] { dataCollector.LocationIds[index] };
            server.Specifications = specs;
            return server;
        }

        private static ServerTechnologyV2[][] BuildTechTable(InstanceTable<ServerTechnologyV2[]>? dataCollectorTechnologiesTable, ServerMetadata[][] metadataEntries)
        {
            return DecodeInstanceTable(dataCollectorTechnologiesTable, instance => DecodeTechnology(instance, metadataEntries));
        }

        /// <summary>
        /// Rows are flat triples of technology id, status and metadata row index. For [4, 1, 0, 7,
        /// 2, 3] the result is technology 4 with status 1 and metadata row 0, then technology 7
        /// with status 2 and metadata row 3.
        /// </summary>
        private static ServerTechnologyV2[] DecodeTechnology(int[] instance, ServerMetadata[][] metadataEntries)
        {
            var entries = new List<ServerTechnologyV2>(instance.Length / 3);
            for (var i = 0; i < instance.Length; i += 3)
            {
                var id = instance[i];
                var status = instance[i + 1];
                var metaData = instance[i + 2];
                entries.Add(new ServerTechnologyV2 { Id = id, Status = (Status)status, Metadata = metadataEntries[metaData] });
            }

            return entries.ToArray();
        }

        /// <summary>
        /// Each key is one row of comma-separated integers, parsed and handed to decodeFunc. Output
        /// order matches key order, so a row's position is the index that other columns refer to.
        /// Key "3,7,12" gives [3, 7, 12], a null or empty key gives an empty array, and a
        /// non-numeric part throws from Int32.Parse.
        /// </summary>
        private static T[] DecodeInstanceTable<T>(InstanceTable<T> instanceTable, Func<int[], T> decodeFunc)
        {
            var keys = instanceTable.Keys;
            var entries = new T[keys.Length];
            for (Int32 i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                int[] keyData = string.IsNullOrEmpty(key) ? Array.Empty<Int32>() : key.Split(',').SelectToArray(Int32.Parse);
                var entry = decodeFunc(keyData);
                entries[i] = entry;
            }

            return entries;
        }

        private static ServerMetadata[][] BuildMetadataTable(InstanceTable<ServerMetadata[]>? metaDataTable, StringTable stringTable)
        {
            return DecodeInstanceTable(metaDataTable, instance => MapMetadata(instance, stringTable));
        }

        /// <summary>
        /// Rows are (name string index, value string index) pairs: [4, 9] gives one entry whose
        /// name is string 4 and whose value is string 9. An empty row returns an empty array.
        /// </summary>
        private static ServerMetadata[] MapMetadata(int[] instance, StringTable stringTable)
        {
            if (instance.Length == 0)
            {
                return Array.Empty<ServerMetadata>();
            }

            var metadataEntries = new List<ServerMetadata>(instance.Length / 2);
            for (int i = 0; i < instance.Length; i += 2)
            {
                int name = instance[i];
                int value = instance[i + 1];

                var nameEntry = stringTable.Values[name];
                var valueEntry = stringTable.Values[value];

                metadataEntries.Add(new ServerMetadata
                {
                    Name = nameEntry,
                    Value = valueEntry
                });
            }

            return metadataEntries.ToArray();
        }

        internal static Int64 ConvertIPToLong(string ipAddress)
        {
            if (!IPAddress.TryParse(ipAddress, out _))
            {
                return 0;
            }

            var numbers = ipAddress.Split('.').SelectToArray(long.Parse);
            return (numbers[0] << 24) + (numbers[1] << 16) + (numbers[2] << 8) + numbers[3];
        }

        internal static string LongToIpString(Int64 ipValue)
        {
            int intByte1 = (int)(ipValue & 0xFF);
            int intByte2 = (int)((ipValue & 0xFF00) >> 8);
            int intByte3 = (int)((ipValue & 0xFF0000) >> 16);
            int intByte4 = (int)((ipValue & 0xFF000000) >> 24);

            return $"{intByte4}.{intByte3}.{intByte2}.{intByte1}";
        }
    }
}
