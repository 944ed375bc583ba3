/*
 * Turns a timeout in seconds into an absolute UTC deadline; 30 gives the current time plus thirty
 * seconds.
 */
using System;

namespace LorbeRel.Infrastructure.ThreatProtection.Grpc
{
    public static class GrpcHelper
    {
        public static DateTime AsDeadline(this int timeout)
        {
            return DateTime.UtcNow.AddSeconds(timeout);
        }
    }
}
