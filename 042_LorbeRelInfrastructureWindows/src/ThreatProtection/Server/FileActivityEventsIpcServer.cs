/*
 * Receives file activity events over IPC, converts each DTO into the core FileActivityEvent model
 * with AutoMapper, and passes it to the file protection event handler. The threat protection IPC
 * feature flag is checked for every event; while it is off, Send returns without mapping or
 * handling anything.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.Windows.ThreatProtection.Server
{
    public class FileActivityEventsIpcServer : IFileProtectionEventsIpc, IGrpcService<IFileProtectionEventsIpc>, IGrpcServiceBuilder
    {

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly IFileProtectionEventHandler _eventHandler;
        private readonly IMapper _mapper;
        private readonly IGrpcFeatureFlag _grpcFlag;

        public FileActivityEventsIpcServer( 
            IFileProtectionEventHandler eventHandler,
            IMapper mapper, 
            IGrpcFeatureFlag grpcFlag)
        {
            _eventHandler = eventHandler;
            _mapper = mapper;
            _grpcFlag = grpcFlag;
        }

        public async Task Send(FileActivityEventDto activityEvent)
        {
            if (await _grpcFlag.GetIsThreatProtectionIpcEnabled())
            {
                try
                {
                    FileActivityEvent mappedActivityEvent = _mapper.Map<FileActivityEventDto, FileActivityEvent>(activityEvent);
                    _eventHandler.HandleAsync(mappedActivityEvent);
                }
                catch (Exception e)
                {
                    // Mapping or handler failures are logged and then rethrown, so the IPC caller
                    // still sees the error instead of an apparent success.
                    _log.ErrorException("Failed to get file activity event", e);
                    throw;
                }
            }
        }
    }
}
