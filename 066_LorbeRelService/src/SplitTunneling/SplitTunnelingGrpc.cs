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
        private readonly ProxyContractsMapper _mapper;

        public SplitTunnelingGrpc(ISplitTunnelingService splitTunnelingService, ProxyContractsMapper mapper)
        {
            _splitTunnelingService = splitTunnelingService;
            _mapper = mapper;
        }

        public Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy settings)
        {
            _splitTunnelingService.SetSplitTunnelingSettings(_mapper.Map(settings), settings.CurrentRunningClientApp);
            return Task.CompletedTask;
        }

        public Task<SplitTunnelingStatus> GetSplitTunnelingStatus()
        {
            return Task.FromResult(_splitTunnelingService.GetSplitTunnelingStatus());
        }
    }
}
