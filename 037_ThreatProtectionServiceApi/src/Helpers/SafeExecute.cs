using System;
using System.Threading.Tasks;
using NLog;
using ThreatProtectionService.Core.Interfaces.CrashReporting;

namespace ThreatProtectionService.Api.Helpers
{
    /// <summary>
    /// Runs a gRPC query; on an exception it logs and reports it and answers with the fallback.
    /// </summary>
    public static class SafeExecute
    {
        public static Task<T> AsTask<T>(Func<T> func, Func<Exception, T> onError, ILogger logger, ICrashReporting crashReporting)
        {
            try
            {
                return Task.FromResult(func());
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                crashReporting?.SendException(ex);
                return Task.FromResult(onError(ex));
            }
        }
    }
}
