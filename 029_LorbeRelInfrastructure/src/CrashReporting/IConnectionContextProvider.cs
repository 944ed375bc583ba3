/*
 * Async contract returning a dump of connection flow contexts as an array. The alias renames
 * ConnectionContextResponse to ConnectionFlowContextResponse, and cancellation defaults to none.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using ConnectionFlowContextResponse = BrareVan.LorbeRel.LegacyConnection.Contracts.Responses.ConnectionContextResponse;

namespace LorbeRel.Infrastructure.CrashReporting;

public interface IConnectionContextProvider
{
    Task<ConnectionFlowContextResponse[]> GetConnectionFlowDump(CancellationToken ct = default);    
}
