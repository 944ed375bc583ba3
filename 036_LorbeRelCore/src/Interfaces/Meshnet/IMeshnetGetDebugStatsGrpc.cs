/*
 * Fetches Meshnet debug statistics asynchronously as one MeshnetDebugStats value.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetGetDebugStatsGrpc
{
    Task<MeshnetDebugStats> ServiceValues();
}
