/*
 * Runs a fixed list of probes one after another against one new ProbingResult and returns it.
 * Order matters because the recommended-servers probe runs first and sets RecommendedServer, which
 * the later probes read.
 */
using LorbeRel.Infrastructure.NetworkProbing.Probes;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.NetworkProbing;

public class ProbesExecutor : IProbingExecutor
{
    private readonly IRecommendedServersProbe _recommendedServersProbe;
    private readonly IDnsResolvingProbe _dnsResolvingProbe;
    private readonly IPingingProbe _pingingProbe;
    private readonly ICalroRioTlsHandshakeProbe _calroRioTlsHandshakeProbe;
    private readonly IDeviceTimeSyncProbe _deviceTimeSyncProbe;

    public ProbesExecutor(IDnsResolvingProbe dnsResolvingProbe, IRecommendedServersProbe recommendedServersProbe, IPingingProbe pingingProbe, ICalroRioTlsHandshakeProbe calroRioTlsHandshakeProbe, IDeviceTimeSyncProbe deviceTimeSyncProbe)
    {
        _recommendedServersProbe = recommendedServersProbe;
        _dnsResolvingProbe = dnsResolvingProbe;
        _pingingProbe = pingingProbe;
        _calroRioTlsHandshakeProbe = calroRioTlsHandshakeProbe;
        _deviceTimeSyncProbe = deviceTimeSyncProbe;
    }

    public async Task<ProbingResult> ExecuteDisconnectedFlowProbes()
    {
        // The disconnected flow runs all five probes.
        return await ExecuteProbes([_recommendedServersProbe, _dnsResolvingProbe, _pingingProbe, _calroRioTlsHandshakeProbe, _deviceTimeSyncProbe]).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<ProbingResult> ExecuteConnectedFlowProbes()
    {
        // The connected flow runs three probes, so the TLS handshake and device time fields stay
        // null in its result.
        return await ExecuteProbes([_recommendedServersProbe, _dnsResolvingProbe, _pingingProbe]).ConfigureAwait(continueOnCapturedContext: false);
    }

    private async static Task<ProbingResult> ExecuteProbes(IProbe[] probes)
    {
        ProbingResult probingResult = new ProbingResult();
        foreach (IProbe item in probes)
        {
            // Each probe is awaited in turn; one that throws stops the rest, and the exception
            // reaches the caller instead of a result.
            await item.Probe(probingResult).ConfigureAwait(continueOnCapturedContext: false);
        }

        return probingResult;
    }
}
