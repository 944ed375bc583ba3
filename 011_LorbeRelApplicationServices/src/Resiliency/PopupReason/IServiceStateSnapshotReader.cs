/*
 * Internal contract whose single synchronous Read returns a ServiceStateSnapshot.
 */
namespace LorbeRel.Application.Services.Resiliency.PopupReason;

internal interface IServiceStateSnapshotReader
{
    ServiceStateSnapshot Read();
}
