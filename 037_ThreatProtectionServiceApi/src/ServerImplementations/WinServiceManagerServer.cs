/*
 * Lets a client ask the Windows service registered under the given name to stop. The stop runs on
 * a thread-pool task started inside ExecuteAsTask. The helper finishes without waiting for it, so
 * the gRPC reply can go out before the shutdown begins. Errors inside that task are only logged;
 * the helper never sees them.
 */
using System.ServiceProcess;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using gRPCContracts.Common;
using NLog;
using ThreatProtectionService.Api.Helpers;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Api.ServerImplementations
{
    public class WinServiceManagerServer : WinServiceManager.WinServiceManagerBase
    {
        private readonly ILogger _logger;
        private readonly ICrashReporting _crashReporting;

        public WinServiceManagerServer(ILogger logger, ICrashReporting crashReporting)
        {
            _logger = logger;
            _crashReporting = crashReporting;
        }

        public override Task<DefaultCommandResponse> Stop(Empty request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(() =>
            {
                _logger.Info("Quiting the service");
                Task.Run(() =>
                {
                    try
                    {
                        var service = new ServiceController("dravirel-threatprotection-service");
                        // Stop is requested only when the service is neither stopped nor stopping,
                        // because ServiceController.Stop throws InvalidOperationException on a
                        // service that is not running.
                        if (service.Status != ServiceControllerStatus.Stopped &&
                            service.Status != ServiceControllerStatus.StopPending)
                        {
                            service.Stop();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        _logger.Error(ex, "Failed to stop Threat Protection Service");
                    }
                });
            }, _logger, _crashReporting);
        }
    }
}
