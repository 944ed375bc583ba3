/*
 * Stores and reloads the server list cache on local disk. Write always serializes the payload as
 * JSON into servers_v2.json under an async lock, then, when the compact-format flag is on, also
 * writes a gzip compact snapshot. Read tries the compact snapshot first and falls back to the JSON
 * file under the same lock when that attempt yields nothing. The flag is read from
 * IOptionsMonitor.CurrentValue on each call, so changing it takes effect on the next write or
 * read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Functional;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Infrastructure.Servers;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Infrastructure.Servers
{
    public class BinarySerializedServersFile : IServersFile
    {
        private readonly IJsonSerializer _serializer;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _config;
        private readonly ILogger<BinarySerializedServersFile> _logger;
        /// <summary>
        /// Guards only the JSON file, so a read in this instance cannot open it while a write is
        /// still in progress; the compact snapshot is written and read outside this lock.
        /// </summary>
        private readonly AsyncLock _ioLock;

        public BinarySerializedServersFile(
            IJsonSerializer serializer,
            IOptionsMonitor<LorbeRelFeatureConfig> config,
            ILogger<BinarySerializedServersFile> logger)
        {
            _serializer = serializer;
            _config = config;
            _logger = logger;
            _ioLock = new AsyncLock();
        }

        /// <summary>
        /// Both paths are rebuilt from ApplicationPaths.LocalAppData on every access rather than
        /// cached.
        /// </summary>
        private static string JsonV2File => Path.Combine(ApplicationPaths.LocalAppData, "servers_v2.json");
        private static string JsonV2CompactFile => Path.Combine(ApplicationPaths.LocalAppData, "servers_v2_compact.json.gz");

        /// <summary>
        /// Reflects the flag at call time, so it can name a different file than a previous Write or
        /// Read used if the setting changed in between.
        /// </summary>
        public async Task<string> GetStoreFileName() => _config.CurrentValue.ServerListCompactFormatEnabled ? JsonV2CompactFile : JsonV2File;

        public async Task Write(ServerListPayload serverList)
        {
            try
            {
                using (await _ioLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
                {
                    // FileMode.Create truncates any existing cache, and FileShare.None keeps other
                    // handles from opening the file until serialization finishes.
                    await using var file = File.Open(
                        JsonV2File,
                        FileMode.Create,
                        FileAccess.Write,
                        FileShare.None);
                    await _serializer.SerializeAsync(file, serverList).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Failures from the lock, the open or the serializer all surface as this
                // IOException, and the compact step below is then skipped.
                throw new IOException("Failed to save json file cache", ex);
            }

            // Reached only after the JSON write succeeded, so a compact failure still throws but
            // leaves the fresh JSON file on disk.
            try
            {
                if (_config.CurrentValue.ServerListCompactFormatEnabled)
                {
                    await serverList.WriteV2SnapshotCompact(JsonV2CompactFile).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                throw new IOException("Failed to save compact snapshot cache", ex);
            }
        }

        public async Task<ServerListPayload> Read()
        {
            // Null here covers three cases: flag off, file missing, or decode failure. Each falls
            // through to the JSON file.
            var compactResult = await ReadUsingCompactFile().ConfigureAwait(false);
            if (compactResult != null)
            {
                return compactResult;
            }

            if (!File.Exists(JsonV2File))
            {
                // A missing JSON file is reported directly, not wrapped like the read errors
                // below.
                throw new IOException("Cache file is not found.");
            }

            try
            {
                using (await _ioLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
                {
                    await using var file = File.OpenRead(JsonV2File);
                    return await _serializer.DeserializeAsync<ServerListPayload>(file).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Open and deserialization errors are wrapped, keeping IOException as the single
                // failure type callers see.
                throw new IOException("Failed to load entities from cache", ex);
            }
        }

        private async Task<ServerListPayload> ReadUsingCompactFile()
        {
            if (!_config.CurrentValue.ServerListCompactFormatEnabled)
            {
                return null;
            }

            if (!File.Exists(JsonV2CompactFile))
            {
                _logger.LogWarning("Compact snapshot file doesn't exist.");
                return null;
            }

            try
            {
                var result = await ServerListPayloadCompactExtensions
                    .ReadV2SnapshotCompact(JsonV2CompactFile, true)
                    .ConfigureAwait(false);

                if (!result.Success)
                {
                    // Thrown only to reach the catch below, so a decode failure is logged and
                    // turned into null, which triggers the JSON fallback in Read.
                    throw new InvalidDataException("Fail to decode server list payload compact. Error message: " + result.Error);
                }
                return result.Value;
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed here instead of reaching the caller.
                _logger.LogError(ex, "Failed to load compact snapshot");
                return null;
            }
        }
    }
}
