/*
 * Receives file activity events over IPC, converts each transport DTO into the internal event
 * model with ThreatProtectionMapper, and hands it to the injected IFileProtectionEventHandler.
 * Handling is started but not awaited, so the IPC call returns without waiting for the handler to
 * finish.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Server
{
    public class FileActivityEventsIpcServer : IFileProtectionEventsIpc
    {
        private readonly ILogger _log;
        private readonly IFileProtectionEventHandler _eventHandler;

        public FileActivityEventsIpcServer(IFileProtectionEventHandler eventHandler, ILoggerFactory loggerFactory)
        {
            _eventHandler = eventHandler;
            _log = loggerFactory.CreateLogger("ThreatProtection");
        }

        public async Task Send(FileActivityEventDto activityEvent)
        {
            try
            {
                var fileActivityEvent = ThreatProtectionMapper.Map(activityEvent);
                // The task from HandleAsync is not awaited, so the try/catch here only covers
                // mapping and the synchronous start of HandleAsync, not failures later in
                // handling.
                _eventHandler.HandleAsync(fileActivityEvent).SafeIgnore();
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown, so the IPC caller still sees the failure.
                _log.LogError(e, "Failed to get file activity event");
                throw;
            }
        }
    }
}
