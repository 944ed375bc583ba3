/*
 * Applies and removes the local network block through the packet-divert manager. Both methods do
 * their work synchronously inside a try block and catch any exception. Each failure is logged and
 * sent to crash reporting as a LocalNetworkBlockException, so a packet-divert failure is reported
 * rather than faulting the returned task.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Liberation.PacketDivert;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.LocalNetworking
{
    public class LocalNetworkBlocker
    {
        private readonly IPacketDivertManager _packetDivertManager;
        private readonly ICrashReporting _crashReporting;
        private readonly ILogger _log;

        public LocalNetworkBlocker(
            IPacketDivertManager packetDivertManager,
            ICrashReporting crashReporting,
            ILogger<LocalNetworkBlocker> log)
        {
            _packetDivertManager = packetDivertManager;
            _crashReporting = crashReporting;
            _log = log;
        }

        public async Task Block()
        {
            try
            {
                // Block skips the enable call when the block is already active, so repeated calls
                // don't apply it twice. An exception thrown by this check is caught just like one
                // thrown by the enable call.
                if (_packetDivertManager.IsLocalNetworkBlockEnabled())
                {
                    _log.LogInformation("LocalNetworkBlock already enabled.");
                    await Task.CompletedTask;
                    return;
                }

                _log.LogInformation("Using PacketDivert function LocalNetworkBlockEnable");
                _packetDivertManager.LocalNetworkBlockEnable();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to use LocalNetworkBlockEnable");
                _crashReporting.SendException(
                    new LocalNetworkBlockException("Failed to use PacketDivert LocalNetworkBlockEnable function", ex));
            }

            // These awaits only give the async method its completion; none of the work in it is
            // asynchronous.
            await Task.CompletedTask;
        }

        public async Task Unblock()
        {
            try
            {
                // Unlike Block, Unblock does not check the current state, so the disable call is
                // made even when no block is active.
                _log.LogInformation("Using PacketDivert function LocalNetworkBlockDisable");
                _packetDivertManager.LocalNetworkBlockDisable();
            }
            catch (Exception ex)
            {
                _log.LogError(ex, "Failed to use PacketDivert LocalNetworkBlockDisable function");
                _crashReporting.SendException(
                    new LocalNetworkBlockException("Failed to use PacketDivert LocalNetworkBlockDisable function", ex));
            }

            await Task.CompletedTask;
        }
    }
}
