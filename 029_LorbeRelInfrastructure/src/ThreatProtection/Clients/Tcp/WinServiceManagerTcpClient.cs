/*
 * Stops the threat protection service with one gRPC call: Stop gets a client from the factory,
 * sends the request with a deadline and turns a failed response, a missed deadline or any other
 * exception into a log entry instead of rethrowing it.
 */
using System;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Infrastructure.ThreatProtection.Grpc;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp
{
    /// <summary>
    /// Asks the threat protection service to stop itself over its gRPC WinServiceManager service
    /// (the path used when the threat-protection IPC flag is off); failures are logged.
    /// </summary>
    public class WinServiceManagerTcpClient : IWinServiceManagerTcpClient
    {
        private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");

        private readonly IWinServiceManagerClientFactory _clientFactory;

        public WinServiceManagerTcpClient(IWinServiceManagerClientFactory clientFactory)
        {
            _clientFactory = clientFactory;
        }

        public async Task Stop()
        {
            try
            {
                // The deadline bounds the wait, so a service that does not answer in time ends in
                // the DeadlineExceeded branch below.
                var response = await _clientFactory.GetClient().StopAsync(new Empty(), deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                // The filtered catch comes first, so a missed deadline is logged as an error and
                // every other exception as a warning.
                _log.Error("Stop timeout.");
            }
            catch (Exception e)
            {
                _log.WarnException("Failed to stop the Threat protection service", e);
            }
        }
    }
}
