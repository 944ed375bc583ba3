/*
 * Closes the TCP connections on a local address only when a feature setting allows it, and spares
 * the process found under the name "openvpn-lorberel". The process ID is looked up on each call
 * and handed to the killer. If that ID is null, no process is spared. Any exception from the
 * setting check, the lookup or the killer is logged and swallowed, so callers never see a failure.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Infrastructure.Windows.Connectivity;

public class TcpConnectionKillerFacade : ITcpConnectionKillerFacade
{
    private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    private readonly ILorbeRelServiceFeatureConfig _lorbeRelServiceFeatureConfig;
    private readonly IProcessInformationService _processInformationService;
    private readonly ITcpConnectionKiller _tcpConnectionKiller;

    public TcpConnectionKillerFacade(ILorbeRelServiceFeatureConfig lorbeRelServiceFeatureConfig,
        IProcessInformationService processInformationService, ITcpConnectionKiller tcpConnectionKiller)
    {
        _lorbeRelServiceFeatureConfig = lorbeRelServiceFeatureConfig;
        _processInformationService = processInformationService;
        _tcpConnectionKiller = tcpConnectionKiller;
    }

    public async Task SafeKillTcpConnectionsExcludingOvpn(IPAddress localIPAddress)
    {
        try
        {
            // The setting is awaited on every call, so a changed value applies without building a
            // new facade.
            if (await _lorbeRelServiceFeatureConfig.TcpConnectionKillerEnabled())
            {
                var processId = _processInformationService.GetProcessIdFromProcessName("openvpn-lorberel");
                _tcpConnectionKiller.KillTcpConnections(localIPAddress, processId);
            }
        }
        catch (Exception e)
        {
            _logger.ErrorException("Exception on killing tcp connections", e);
        }
    }
}
