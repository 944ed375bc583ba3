/*
 * Converts between the full server list and its compact form, and stores that form on disk as
 * gzip-compressed JSON. Writing builds a collector with CollectorEncode, turns it into the compact
 * object, then serializes it through gzip into the file. Reading runs the reverse path and hands
 * decoding to CollectorDecode. In the compact form, instance tables become key strings, per-server
 * columns become RSV strings, and names become prefix-minified text with the shared host name
 * suffix removed.
 */
using System.IO;
using LorbeRel.Core.Models.Servers.Compact.Common;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Collector;
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;
using System.IO.Compression;
using LorbeRel.Core.Models.Servers.Compact.Model.Collector;

namespace LorbeRel.Installer.BundleJsonAsBinary.Compact
{
    using BrareVan.LorbeRel.Infrastructure.Serialization;
    using ContentV2DataCollector = LorbeRel.Core.Models.Servers.Compact.Model.Collector.ContentV2DataCollector;

    public static class ServerListPayloadCompactExtensions
    {
        public static ServerListPayloadCompact ToCompact(this ServerListPayload payload)
        {
            return CollectorEncode.ToServerCollector(payload).ToCompact();
        }

        public static async Task WriteV2SnapshotCompact(this IJsonSerializer jsonSerializer, string filePath, ServerListPayload serverListPayload)
        {
            using FileStream cacheFileCompact = File.Create(filePath);
            ServerListPayloadCompact payloadCompact = serverListPayload.ToCompact();
            using GZipStream compressor = new GZipStream(cacheFileCompact, CompressionMode.Compress);
            // Both using declarations dispose in reverse order at method end. The gzip stream
            // therefore closes and flushes its trailer before the file stream is closed.
            await jsonSerializer.SerializeAsync(compressor, payloadCompact);
        }

        /// <summary>
        /// decodeNames defaults to false here, so server names and host names come back empty
        /// unless the caller asks for them.
        /// </summary>
        public static async Task<ServerListPayload?> ReadV2SnapshotCompact(this IJsonSerializer jsonSerializer, string filePath, bool decodeNames = false)
        {
            using FileStream cacheFileCompact = File.OpenRead(filePath);
            GZipStream decompressor = new GZipStream(cacheFileCompact, CompressionMode.Decompress);
            ServerListPayloadCompact? compactPayload = await jsonSerializer.DeserializeAsync<ServerListPayloadCompact>(decompressor).ConfigureAwait(continueOnCapturedContext: false);
            return await compactPayload!.ToServerListPayload(decodeNames).ConfigureAwait(continueOnCapturedContext: false);
        }

        public static ServerListPayloadCompact ToCompact(this ContentV2DataCollector collector)
        {
            ServerDataCompact serverData = BuildServerData(collector);

            return new()
            {
                ServerData = serverData,
                Technologies = collector.Technologies,
                Groups = collector.Groups,
                Locations = collector.Locations,
                Strings = collector.StringTable.Values.ToArray(),
                Names = collector.ToCompactServerNamesData()
            };
        }

        /// <summary>
        /// The ! operators assume the collector's tables are already built. Loads is the only
        /// column written without RLE.
        /// </summary>
        private static ServerDataCompact BuildServerData(ContentV2DataCollector collector)
        {
            return new ServerDataCompact
            {
                GroupTable = collector.GroupTable!.ReportKeys(),
                TechnologiesTable = collector.TechnologiesTable!.ReportKeys(),
                SpecificationValuesTable = collector.SpecificationValuesTable!.ReportKeys(),
                SpecificationTable = collector.SpecificationTable!.ReportKeys(),
                MetaDataTable = collector.MetaDataTable.ReportKeys(),
                Ids = collector.Ids.EncodeRsv(),
                Ips = collector.Ips.ToArray().SelectToArray(CollectorDecode.ConvertIPToLong).EncodeRsv(),
                Loads = collector.Loads.EncodeRsv(false),
                Techs = collector.Techs.EncodeRsv(),
                LocationIds = collector.LocationIds.EncodeRsv(),
                GroupIds = collector.GroupIds.EncodeRsv(),
                SpecIds = collector.SpecIds.EncodeRsv(),
                Statuses = collector.Statuses.EncodeRsv()
            };
        }

        public static ServerNamesCompact ToCompactServerNamesData(this ContentV2DataCollector collector)
        {
            ServerNamesCompact compact = new();

            (string names, string lenghtNames) = collector.Names.MinifyPrefixNames();
            compact.Names = names;
            compact.LengthNames = lenghtNames;
            // The shared suffix is computed before stripping because its length decides how much
            // is cut from every host name. If the suffix is ".vpn.test" (9 characters),
            // "node1.vpn.test" and "node2.vpn.test" become "node1" and "node2".
            compact.Domain = BuildCommonSuffixLen(collector.HostNames);
            var domainLength = compact.Domain.Length;
            var hostNamesWitouthDomain = collector.HostNames.ToArray().SelectToArray(it => it[..^domainLength]);
            (compact.HostNames, compact.LengthHostNames) = hostNamesWitouthDomain.MinifyPrefixNames();

            return compact;
        }

        /// <summary>
        /// The result of PostfixTexts is used as a count of trailing characters. Taking the minimum
        /// over all names compared against the first name gives a suffix that every name ends with.
        /// With fewer than two names the suffix is empty, so nothing is stripped.
        /// </summary>
        private static string BuildCommonSuffixLen(List<string> names)
        {
            if (names.Count < 2)
            {
                return string.Empty;
            }

            var firstName = names[0];
            var commonLen = firstName.PostfixTexts(names[1]);

            for (int i = 1; i < names.Count; i++)
            {
                commonLen = Math.Min(commonLen, firstName.PostfixTexts(names[i]));
            }

            var subText = firstName.Substring(firstName.Length - commonLen);
            return subText;
        }
    }
}
