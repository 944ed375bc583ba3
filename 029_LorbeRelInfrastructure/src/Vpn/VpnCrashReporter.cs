/*
 * Turns VPN service failures into crash reports that carry diagnostics. Four event types are
 * handled by matching Handle methods: one gRPC exception and three failures named by a pipe.
 * ReportGrpcException also reports a gRPC exception on a background task. Each path first gathers
 * a diagnostics dictionary in GetAdditionalInfo and then sends an exception to crash reporting.
 * The dictionary is copied into the exception's Data, except on the pipe-not-found path, which
 * passes it to the GrpcException constructor. Failures in the readiness check, the pipe listing
 * and the IPC channel lookup become values in the report instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Logging;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Infrastructure.AppSessionInfo;
using LorbeRel.ServiceProxy.ServiceChannelStatus;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Vpn
{
    /// <summary>
    /// Carries a gRPC exception; its handler reports it with a "GRPC error" entry built from code
    /// and message.
    /// </summary>
    public class OnVpnCrashReportingEvent : IEvent
    {
        public MelranexClientGrpcException Exception { get; }
        public OnVpnCrashReportingEvent(MelranexClientGrpcException exception)
        {
            Exception = exception;
        }
    }
    
    /// <summary>
    /// Carries the name of a pipe that could not be found.
    /// </summary>
    public class GrpcPipeNotFound : IEvent
    {
        public string PipeName { get; }
        public GrpcPipeNotFound(string pipeName)
        {
            PipeName = pipeName;
        }
    }
    
    /// <summary>
    /// Carries the pipe name of a ThreatProtection start that failed.
    /// </summary>
    public class TPStartFailed : IEvent
    {
        public string PipeName { get; }
        public TPStartFailed(string pipeName)
        {
            PipeName = pipeName;
        }
    }    
    
    /// <summary>
    /// Carries the pipe name of a failed URL protection service.
    /// </summary>
    public class WebProtectionFailed : IEvent
    {
        public string PipeName { get; }
        public WebProtectionFailed(string pipeName)
        {
            PipeName = pipeName;
        }
    }

    public class VpnCrashReporter : IVpnCrashReporter,
        IEventHandler<OnVpnCrashReportingEvent>,
        IEventHandler<GrpcPipeNotFound>,
        IEventHandler<TPStartFailed>,
        IEventHandler<WebProtectionFailed>
    {
        private readonly IAppHealthStatisticsProvider _appHealthStatistics;
        private readonly ICrashReporting _crashReporting;
        private readonly IServiceChannelStatusGrpc _statusGrpc;
        private readonly ILoggerQueue _loggerQueue;

        public VpnCrashReporter(IAppHealthStatisticsProvider appHealthStatistics, ICrashReporting crashReporting,
            IServiceChannelStatusGrpc statusGrpc, ILoggerQueue loggerQueue)
        {
            _appHealthStatistics = appHealthStatistics;
            _crashReporting = crashReporting;
            _statusGrpc = statusGrpc;
            _loggerQueue = loggerQueue;
        }

        public void ReportGrpcException(MelranexClientGrpcException exception)
        {
            // The task is not awaited, so the caller returns at once and any failure while
            // gathering or sending stays inside that task.
            Task.Run(async () =>
            {
                await GiveExceptionFeedback(exception);
            });
        }

        private async Task GiveExceptionFeedback(MelranexClientGrpcException exception)
        {
            var additionalInfo = await GetAdditionalInfo();
            // Example: code Unavailable with message "x" gives "Unavailable: x".
            additionalInfo.Add("GRPC error", $"{exception.Code}: {exception.Message}");
            _crashReporting.SendException(WithAdditionalInfo(exception, additionalInfo));
        }

        private async Task PipeNotFoundFeedback(string pipeName)
        {
            var additionalInfo = await GetAdditionalInfo();
            // The diagnostics go to the constructor here instead of into Data.
            _crashReporting.SendException(new GrpcException("Pipe was not found: " + pipeName, additionalInfo));
        }
        
        private async Task TPStartFailedFeedback(string pipeName)
        {
            var additionalInfo = await GetAdditionalInfo();
            _crashReporting.SendException(WithAdditionalInfo(new ThreatProtectionStartFailedAfterRetries("ThreatProtection start failed on pipe: '" + pipeName + "'"), additionalInfo));
        }
        
        private async Task WebProtectionFailedFeedback(string pipeName)
        {
            var additionalInfo = await GetAdditionalInfo();
            _crashReporting.SendException(WithAdditionalInfo(new ThreatProtectionStartFailedToInitiateUrlProtection("URL protection service failed on pipe: '" + pipeName + "'"), additionalInfo));
        }

        /// <summary>
        /// The report carries the diagnostics in the exception's Data.
        /// </summary>
        private static Exception WithAdditionalInfo(Exception exception, Dictionary<string, object> additionalInfo)
        {
            foreach (var item in additionalInfo)
            {
                // The indexer overwrites a key already present instead of throwing as Add would.
                exception.Data[item.Key] = item.Value;
            }

            return exception;
        }

        public async Task<Dictionary<string, object>> GetAdditionalInfo()
        {
            bool isServiceReadyGrpc;
            // A failing readiness check is recorded as false rather than stopping the report.
            try
            {
                isServiceReadyGrpc = await _statusGrpc.IsServiceReady();
            }
            catch
            {
                isServiceReadyGrpc = false;
            }

            string[] allMelranexPipeNames;
            try
            {
                // Lists the names of Windows named pipes that start with "Melranex", which shows
                // whether the service's pipes exist.
                allMelranexPipeNames = Directory.GetFiles(@"\\.\pipe\", "Melranex*");
            }
            catch
            {
                // On failure, a message takes the place of the pipe names.
                allMelranexPipeNames = new []{ $"Cannot retrieve any pipe in '\\\\.\\pipe\\'"};
            }
            
            var pipesSeenByIpc = Array.Empty<string>();
            try
            {
                pipesSeenByIpc = ChannelUtilities.Channels;
            }
            catch (Exception e)
            {
                // On failure, the exception message takes the place of the channel list.
                pipesSeenByIpc = new[] {e.Message};
            }

            // Entries are evaluated in order when the dictionary is built, including the awaited
            // connectivity check.
            return new Dictionary<string, object>
            {
                { "IsInternetConnectionOn", await _appHealthStatistics.IsInternetConnectionOn("1.1.1.1") },
                { "CurrentInAppServiceStatus", _appHealthStatistics.LastInAppServiceStatus() },
                { "LorberelServiceStatus", _appHealthStatistics.CurrentLorbeRelServiceStatus() },
                { "ThreatProtectionServiceStatus", _appHealthStatistics.CurrentThreatProtectionServiceStatus() },
                { "AppUptimeInMinutes", _appHealthStatistics.AppUptimeInMinutes() },
                { "OsUptimeInMinutes", _appHealthStatistics.OsUptimeInMinutes(Environment.TickCount) },
                { "ConnectServiceCallCount", _appHealthStatistics.GetConnectionCallsCount() },
                { "GrpcIsReadyCall",  isServiceReadyGrpc},
                { "PipeNames", String.Join(", ", allMelranexPipeNames)},
                { "PipesSeenByIpc", String.Join(", ", pipesSeenByIpc)},
                { "LogsFromApp", _loggerQueue.GetLogLines()}
            };
        }

        /// <summary>
        /// Unlike ReportGrpcException, each handler awaits the full report before it completes.
        /// </summary>
        public async Task Handle(OnVpnCrashReportingEvent notification, CancellationToken cancellationToken)
        {
            await GiveExceptionFeedback(notification.Exception);
        }

        public async Task Handle(GrpcPipeNotFound notification, CancellationToken cancellationToken)
        {
            await PipeNotFoundFeedback(notification.PipeName);
        }

        public async Task Handle(TPStartFailed notification, CancellationToken cancellationToken)
        {
            await TPStartFailedFeedback(notification.PipeName);
        }

        public async Task Handle(WebProtectionFailed notification, CancellationToken cancellationToken)
        {
            await WebProtectionFailedFeedback(notification.PipeName);
        }
    }
}
