using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Resiliency
{
    /// <summary>
    /// Judges each attempt of a resilient request: whether a response counts, and after an
    /// exception whether to retry, move to the next URL or stop.
    /// </summary>
    public interface IResiliencyHandlerExceptionValidator
    {
        void UpdateVpnChangingConnection(bool vpnChangingConnection);

        void BackupLastVpnChangingConnection();

        bool VpnConnectionChanging();

        /// <summary>
        /// Resets the retry counters; call at the start of every request.
        /// </summary>
        void InitializeNewCall();

        Task<HttpRequestValidationResult> ValidateRequestResult(Exception exception, string requestUrl);

        bool IsResponseHttpStatusCodeValid(HttpResponseMessage response);
    }
}
