/*
 * Extension method that logs the response's Error text as a warning when IsSuccess is false, and
 * does nothing for a successful response.
 */
using Grpc.Core;
using LorbeRel.Core.Abstract.Log.Logging;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    internal static class CommandResponseHelper
    {
        internal static void ProcessResponse(
            this CommandResponseDto response,
            ILog logger)
        {
            if (!response.IsSuccess)
            {
                logger.Warn(response.Error);
            }
        }
    }
}
