using System.Collections.Generic;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;

namespace LorbeRel.Infrastructure.Vpn
{
    /// <summary>
    /// Reports connection-channel failures together with the app's and service's health at the
    /// time.
    /// </summary>
    public interface IVpnCrashReporter
    {
        void ReportGrpcException(MelranexClientGrpcException exception);

        /// <summary>
        /// The health diagnostics attached to every report.
        /// </summary>
        Task<Dictionary<string, object>> GetAdditionalInfo();
    }
}
