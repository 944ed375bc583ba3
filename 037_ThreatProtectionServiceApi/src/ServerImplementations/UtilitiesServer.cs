/*
 * Exposes one gRPC command that asks the memory logger to log memory and then always answers
 * Success. It runs synchronously within the call, and an exception from LogMemory reaches the
 * client as a gRPC error.
 */
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using gRPCContracts.Common;
using ThreatProtectionService.Api.Helpers;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Api.ServerImplementations
{
    public class UtilitiesServer : Utilities.UtilitiesBase
    {
        private readonly IMemoryLogger _memoryLogger;

        public UtilitiesServer(IMemoryLogger memoryLogger)
        {
            _memoryLogger = memoryLogger;
        }

        public override Task<DefaultCommandResponse> MonitorProcessMemoryAllocation(Empty request, ServerCallContext context)
        {
            _memoryLogger.LogMemory();
            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }
    }
}
