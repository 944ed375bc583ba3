/*
 * Passes split tunnelling settings from the client to the split tunnelling service and returns
 * that service's status. It runs as a single-instance WCF endpoint that handles one call at a
 * time.
 */
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.ServiceProxy.SplitTunneling;
using LorbeRel.Service.Application;
using LorbeRel.Service.VpnService;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Service.SplitTunneling
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class SplitTunnelingProxy :
        ServiceErrorHandler,
        ISplitTunnelingProxy
    {
        private readonly ISplitTunnelingService _splitTunnelingService;

        private readonly ProxyContractsMapper _mapper;

        public SplitTunnelingProxy(ISplitTunnelingService splitTunnelingService, ProxyContractsMapper mapper, ICrashReporting crashReporting) : base(crashReporting)
        {
            _splitTunnelingService = splitTunnelingService;
            _mapper = mapper;
        }

        public Task SetSplitTunnelingSettings(SplitTunnelingSettingsProxy settings)
        {
            // The mapper converts the contract to the internal settings model, while
            // CurrentRunningClientApp is read from the raw contract and passed alongside it.
            _splitTunnelingService.SetSplitTunnelingSettings(_mapper.Map(settings), settings.CurrentRunningClientApp);
            return Task.CompletedTask;
        }

        public Task<Core.SplitTunneling.SplitTunnelingStatus> GetSplitTunnelingStatus()
        {
            // The status is fetched synchronously and wrapped in a completed task.
            return Task.FromResult(_splitTunnelingService.GetSplitTunnelingStatus());
        }
    }
}
