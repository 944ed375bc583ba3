/*
 * Turns IPC-side failures into crash reports. Four event types carry either a gRPC client
 * exception or a pipe name. Each Handle method routes its event to a feedback method that gathers
 * the mandatory additional info and the last in-app service status. The feedback method adds any
 * event-specific entry, wraps everything in a domain exception and sends it through
 * ICrashReporting marked as handled. ReportGrpcException offers the same gRPC path without an
 * event. The SendException tasks are passed to SafeIgnore instead of being awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Resiliency;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;

namespace LorbeRel.Infrastructure.CrashReporting
{
    /// <summary>
    /// Carries a gRPC client exception to the same reporting path that ReportGrpcException uses.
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
    /// The three pipe-name events share one shape but map to different exception types below.
    /// GrpcPipeNotFound maps to GrpcException, TPStartFailed to
    /// ThreatProtectionStartFailedAfterRetries, and WebProtectionFailed to
    /// ThreatProtectionStartFailedToInitiateWebProtection.
    /// </summary>
    public class GrpcPipeNotFound : IEvent
    {
        public string PipeName { get; }

        public GrpcPipeNotFound(string pipeName)
        {
            PipeName = pipeName;
        }
    }

    public class TPStartFailed : IEvent
    {
        public string PipeName { get; }

        public TPStartFailed(string pipeName)
        {
            PipeName = pipeName;
        }
    }

    public class WebProtectionFailed : IEvent
    {
        public string PipeName { get; }

        public WebProtectionFailed(string pipeName)
        {
            PipeName = pipeName;
        }
    }

    public class CustomExceptionCrashReporter : ICustomExceptionCrashReporter,
        IEventHandler<OnVpnCrashReportingEvent>,
        IEventHandler<GrpcPipeNotFound>,
        IEventHandler<TPStartFailed>,
        IEventHandler<WebProtectionFailed>
    {
        private readonly ICrashReporting _crashReporting;
        private readonly IMandatoryAdditionalInfoProvider _mandatoryInfoProvider;
        private readonly IServiceHealthChecker _serviceHealthChecker;

        public CustomExceptionCrashReporter(
            ICrashReporting crashReporting,
            IMandatoryAdditionalInfoProvider mandatoryInfo,
            IServiceHealthChecker serviceHealthChecker)
        {
            _crashReporting = crashReporting;
            _mandatoryInfoProvider = mandatoryInfo;
            _serviceHealthChecker = serviceHealthChecker;
        }

        public void ReportGrpcException(MelranexClientGrpcException exception)
        {
            // The task is neither awaited nor kept, so the caller returns at once, and any
            // exception raised while gathering info or building the report is not surfaced to it.
            Task.Run(async () =>
            {
                await GiveExceptionFeedback(exception);
            });
        }

        private async Task<Dictionary<string, object>> GatherMandatoryInfo()
        {
            // Entries are added with Add, which throws ArgumentException on a duplicate key. The
            // returned dictionary therefore must not already hold "CurrentInAppServiceStatus", or
            // "GRPC error" on the gRPC path.
            var dictionary = await _mandatoryInfoProvider.GetAdditionalInfo();

            dictionary.Add("CurrentInAppServiceStatus", _serviceHealthChecker.LastServiceStatus.ToString());

            return dictionary;
        }

        private async Task GiveExceptionFeedback(MelranexClientGrpcException exception)
        {
            var dictionary = await GatherMandatoryInfo();

            // Code and message are joined with a colon. For example, Code Unavailable with message
            // "x" is stored as "Unavailable: x".
            dictionary.Add("GRPC error", $"{exception.Code}: {exception.Message}");

            // The original exception becomes the inner exception and its message is reused. The
            // returned task goes to SafeIgnore instead of being awaited, so this method finishes
            // without waiting for the send.
            _crashReporting.SendException(new GrpcException(
                    message: exception.Message,
                    innerException: exception,
                    additionalContent: dictionary),
                markExceptionAsHandled: true,
                updateIgnoredErrors: true)
                .SafeIgnore();
        }

        private async Task PipeNotFoundFeedback(string pipeName)
        {
            var dictionary = await GatherMandatoryInfo();

            // This path has no inner exception, so the pipe name goes into the message: pipe "abc"
            // gives "Pipe was not found: abc".
            _crashReporting.SendException(new GrpcException(
                    message: "Pipe was not found: " + pipeName,
                    additionalContent: dictionary),
                markExceptionAsHandled: true,
                updateIgnoredErrors: true)
                .SafeIgnore();
        }

        private async Task TPStartFailedFeedback(string pipeName)
        {
            var dictionary = await GatherMandatoryInfo();

            // The threat-protection exceptions take the dictionary as additionalInfo, not
            // additionalContent. The pipe name is quoted in the message, as in "pipe: 'abc'".
            _crashReporting.SendException(new ThreatProtectionStartFailedAfterRetries(
                    message: "ThreatProtection start failed on pipe: '" + pipeName + "'",
                    additionalInfo: dictionary),
                markExceptionAsHandled: true,
                updateIgnoredErrors: true)
                .SafeIgnore();
        }

        private async Task WebProtectionFailedFeedback(string pipeName)
        {
            var dictionary = await GatherMandatoryInfo();

            _crashReporting.SendException(new ThreatProtectionStartFailedToInitiateWebProtection(
                    message: "Web protection service failed on pipe: '" + pipeName + "'",
                    additionalInfo: dictionary),
                markExceptionAsHandled: true,
                updateIgnoredErrors: true)
                .SafeIgnore();
        }

        /// <summary>
        /// Each Handle awaits its feedback method, and that method waits only for the info to be
        /// gathered, not for the report to be delivered.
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
