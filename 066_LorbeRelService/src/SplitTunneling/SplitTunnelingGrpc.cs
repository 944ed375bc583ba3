/*
 * Serves ISplitTunnelingGrpc by handing each call to ISplitTunnelingService. Settings are mapped
 * from the proxy type by ProxyContractsMapper, and the status comes back unchanged.
 */
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Service.Contracts.Configuration;

namespace LorbeRel.Service.SplitTunneling
{
    /// <summary>
    /// Split tunnelling settings and status over IPC, as the WCF SplitTunnelingProxy served them.
    /// </summary>
    public sealed class SplitTunnelingGrpc : IGrpcService<ISplitTunnelingGrpc>, ISplitTunnelingGrpc
    {
        private readonly ISplitTunnelingService _splitTunnelingService;

        public SplitTunnelingGrpc(ISplitTunnelingService splitTunnelingService)
        {
            _splitTunnelingService = splitTunnelingService;
        }

        public Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy settings)
        {
            // The work runs synchronously before the completed task is returned, so a failure in
            // the mapper or the service throws from the call itself, not through the task. The
            // running client app is passed beside the mapped settings.
            _splitTunnelingService.SetSplitTunnelingSettings(ProxyContractsMapper.Map(settings), settings.CurrentRunningClientApp);
            return Task.CompletedTask;
        }

        public Task<SplitTunnelingStatus> GetSplitTunnelingStatus()
        {
            return Task.FromResult(_splitTunnelingService.GetSplitTunnelingStatus());
        }
    }
}
