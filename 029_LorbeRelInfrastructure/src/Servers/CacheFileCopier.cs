using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using IBeforeStartup = LorbeRel.Core.Contracts.Interfaces.Startup.IBeforeStartup;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// On a first start (no servers file yet) the server list snapshot shipped beside the executable,
/// in compact format, is copied into the servers file, so the server cache the bootstrapper fills
/// from that file has servers before the first download. An existing servers file is never
/// replaced, and a missing or unreadable snapshot only logs.
/// </summary>
public class CacheFileCopier : IBeforeStartup
{
    /// <summary>
    /// The installer's snapshot file name (chosen here: the compact file name the servers file
    /// itself uses).
    /// </summary>
    public const string BundledSnapshotFileName = "servers_v2_compact.json.gz";

    private readonly IServersFile _serversFile;
    private readonly ICompactServerListSnapshotReader _snapshotReader;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public CacheFileCopier(IServersFile serversFile, ICompactServerListSnapshotReader snapshotReader)
    {
        _serversFile = serversFile;
        _snapshotReader = snapshotReader;
    }

    public static string BundledSnapshotPath => Path.Combine(AppContext.BaseDirectory, BundledSnapshotFileName);

    public async Task OnBeforeStartup()
    {
        try
        {
            var storeFileName = await _serversFile.GetStoreFileName().ConfigureAwait(false);
            if (File.Exists(storeFileName) || !File.Exists(BundledSnapshotPath))
            {
                return;
            }

            var snapshot = await _snapshotReader.ReadCompactFormat(BundledSnapshotPath).ConfigureAwait(false);
            if (!snapshot.Success)
            {
                _log.InfoFormat("The bundled server list snapshot could not be read: {0}", snapshot.Error);
                return;
            }

            await _serversFile.Write(snapshot.Value).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _log.ErrorException("Failed to copy the bundled server list snapshot", e);
        }
    }
}
