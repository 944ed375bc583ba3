using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Servers.Version2;
using BrareVan.LorbeRel.Infrastructure.Servers;

namespace LorbeRel.Infrastructure.Servers;

/// <inheritdoc cref="ICompactServerListSnapshotReader"/>
public sealed class CompactServerListSnapshotReader : ICompactServerListSnapshotReader
{
    /// <summary>
    /// Reads the content of compact format snapshot file to <see cref="ServerListPayload"/> object.
    /// Validates the snapshot file after deserialization.
    /// </summary>
    /// <param name="filePath">Path of snapshot file.</param>
    /// <returns>Deserialized <see cref="ServerListPayload"/> object.</returns>
    public Task<Result<ServerListPayload>> ReadCompactFormat(string filePath)
        => filePath.ReadV2SnapshotCompact(true);
}
