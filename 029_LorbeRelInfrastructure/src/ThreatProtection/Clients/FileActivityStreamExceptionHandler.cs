/*
 * Turns a failure on the file-activity event stream into a crash report. It gathers whether the
 * ThreatProtectionEnabled setting expects the service on, whether the service runs or is pending,
 * and the stream's status code. Only for a running service it also awaits whether the server
 * reports ready. That summary becomes the message of a new exception wrapping the original one.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using gRPCContracts;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Exceptions;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients
{
    public class FileActivityStreamExceptionHandler : IFileActivityStreamExceptionHandler
    {
        private readonly IThreatProtectionServiceRunner _tpServiceRunner;
        private readonly IThreatProtectionWarmUpController _tpPrelauncher;
        private readonly ICrashReporting _crashReporting;
        private readonly IAppSettingsManager _appSettingsManager;

        public FileActivityStreamExceptionHandler(
            IThreatProtectionServiceRunner tpServiceRunner,
            IThreatProtectionWarmUpController tpPrelauncher,
            ICrashReporting crashReporting,
            IAppSettingsManager appSettingsManager)
        {
            _tpServiceRunner = tpServiceRunner;
            _tpPrelauncher = tpPrelauncher;
            _crashReporting = crashReporting;
            _appSettingsManager = appSettingsManager;
        }

        public async Task Handle(AsyncServerStreamingCall<FileActivityEvent> stream, Exception e)
        {
            // A null stream is reported as the text "Stream is Null" instead of a status code, so
            // the report is still built without a call object.
            string streamStatus = stream == null ? "Stream is Null" : stream.GetStatus().StatusCode.ToString();
            bool tpExpectedState = _appSettingsManager.Get().ThreatProtectionEnabled;

            bool tpServiceRunning = _tpServiceRunner.IsRunningOrPending();
            string tpServerStatus = string.Format(
                "Service: {0}, Expected State: {1}, StreamStatus: {2}.",
                tpServiceRunning,
                tpExpectedState,
                streamStatus);
            // The readiness query is awaited only when the service is running or pending;
            // otherwise the shorter message without a Server field stays. Example: running,
            // enabled and ready gives "Service: True, Expected State: True, Server: True,
            // StreamStatus: ...".
            if (tpServiceRunning)
            {
                bool tpServerReady = await _tpPrelauncher.IsServerReady();

                tpServerStatus = string.Format(
                    "Service: {0}, Expected State: {1}, Server: {2}, StreamStatus: {3}.",
                    tpServiceRunning,
                    tpExpectedState,
                    tpServerReady,
                    streamStatus);
            }

            // The caught exception is passed as the inner exception, so its details travel with
            // the status summary.
            _crashReporting.SendException(new ThreatProtectionConnectionToServiceFailedException(
                tpServerStatus,
                e), true, true);
        }
    }
}
