/*
 * Eleven asynchronous bool queries, each with an optional cancellation token. The two gRPC members
 * match IFeatureConfigFacade's in name and signature, so an implementation of both interfaces
 * answers them with one method each; the other members exist only here.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

/// <summary>
/// Remote switches for features run by the Windows service.
/// </summary>
public interface ILorbeRelServiceFeatureConfig
{
    Task<bool> IsGrpcUnidirectionalEnabled(CancellationToken ct = default);

    Task<bool> IsGrpcBidirectionalEnabled(CancellationToken ct = default);

    Task<bool> IsGrpcMeshnetIpcEnabled(CancellationToken ct = default);

    Task<bool> TcpConnectionKillerEnabled(CancellationToken ct = default);

    Task<bool> UseTelioFallbackFromAssembly(CancellationToken ct = default);

    Task<bool> UseTelioLana(CancellationToken ct = default);

    Task<bool> UseTelioNurse(CancellationToken ct = default);

    Task<bool> UseTelioNurseQoSAnalytics(CancellationToken ct = default);

    Task<bool> UseMeshnetTelioDirectRoute(CancellationToken ct = default);

    Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default);

    Task<bool> IsNewMachineUUIDLogicEnabled(CancellationToken ct = default);
}
