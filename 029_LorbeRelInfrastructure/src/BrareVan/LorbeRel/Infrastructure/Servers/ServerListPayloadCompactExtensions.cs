/*
 * Writes and reads the compact server list snapshot by delegating to the installer's compact
 * format with a new JsonSerializer on each call. A read never throws: exceptions, an empty result
 * and validation errors all come back as failed Results.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Servers.Version2;
using CompactFormat = LorbeRel.Installer.BundleJsonAsBinary.Compact.ServerListPayloadCompactExtensions;

namespace BrareVan.LorbeRel.Infrastructure.Servers;

/// <summary>
/// The compact (gzip) server list snapshot, written and read with the app's JSON serializer; a
/// read is validated before it is handed out.
/// </summary>
public static class ServerListPayloadCompactExtensions
{
    public static Task WriteV2SnapshotCompact(this ServerListPayload serverListPayload, string filePath)
        => CompactFormat.WriteV2SnapshotCompact(new JsonSerializer(), filePath, serverListPayload);

    /// <summary>
    /// decodeNames is passed through unchanged to the compact reader.
    /// </summary>
    public static async Task<Result<ServerListPayload>> ReadV2SnapshotCompact(this string filePath, bool decodeNames = false)
    {
        ServerListPayload? payload;
        try
        {
            payload = await CompactFormat.ReadV2SnapshotCompact(new JsonSerializer(), filePath, decodeNames).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Any exception, including a missing file or corrupt data, becomes a failure holding
            // only the exception's message.
            return Result.Fail<ServerListPayload>(e.Message);
        }

        if (payload == null)
        {
            return Result.Fail<ServerListPayload>("The compact snapshot holds no server list.");
        }

        // Only a payload that passes Validate is returned; otherwise the failure carries the
        // validation error.
        var validation = payload.Validate();
        return validation.Success ? Result.Ok(payload) : Result.Fail<ServerListPayload>(validation.Error);
    }
}
