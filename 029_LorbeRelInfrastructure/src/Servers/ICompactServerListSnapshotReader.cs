/*
 * Declares reading a compact-format server list snapshot from a file path, returning a
 * ServerListPayload wrapped in a Result.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Infrastructure.Servers;

public interface ICompactServerListSnapshotReader
{
    Task<Result<ServerListPayload>> ReadCompactFormat(string filePath);
}
