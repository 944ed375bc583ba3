/*
 * Serves the file protection gRPC contract. It maps between protobuf messages and core models with
 * AutoMapper and delegates to the core file protection services. Start, Stop and SetDeepScanStatus
 * run inside DefaultCommandResponseHelper.ExecuteAsTask, which receives the logger and crash
 * reporting. The query and history methods call repositories directly and wrap the result in
 * Task.FromResult. GetFileActivityEvents is a server stream that keeps writing store events until
 * the enumeration ends.
 */
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using gRPCContracts.Common;
using NLog;
using ThreatProtectionService.Api.Helpers;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Interfaces.FileScanner;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Core.Models.FileScanner;
using Exception = System.Exception;

namespace ThreatProtectionService.Api.ServerImplementations
{
    public class FileProtectionServer : FileProtection.FileProtectionBase
    {
        private readonly ILogger _logger;
        private readonly IMapper _mapper;
        private readonly IFileProtection _fileProtection;
        private readonly IFileProtectionEventsStore _fileProtectionEventsStore;
        private readonly IFilesInScanRepository _filesInScanRepository;
        private readonly IFileActivityRepository _fileActivityRepository;
        private readonly IFileScanCancellation _fileScanCancellation;
        private readonly ICrashReporting _crashReporting;

        public FileProtectionServer(
            ILogger logger,
            IMapper mapper,
            IFileProtection fileProtection,
            IFileProtectionEventsStore fileProtectionEventsStore,
            IFilesInScanRepository filesInScanRepository,
            IFileActivityRepository fileActivityRepository,
            IFileScanCancellation fileScanCancellation,
            ICrashReporting crashReporting)
        {
            _logger = logger;
            _mapper = mapper;
            _fileProtection = fileProtection;
            _fileProtectionEventsStore = fileProtectionEventsStore;
            _filesInScanRepository = filesInScanRepository;
            _fileActivityRepository = fileActivityRepository;
            _fileScanCancellation = fileScanCancellation;
            _crashReporting = crashReporting;
        }

        public override async Task GetFileActivityEvents(
            Empty request, 
            IServerStreamWriter<FileActivityEvent> responseStream, 
            ServerCallContext context)
        {
            _logger.Info("Started malware detection streaming");
            // ListenEvents is consumed with a synchronous foreach, so this thread blocks between
            // events. The call's CancellationToken is handed to the store so that client
            // cancellation or a server kill can end the enumeration. The method returns only when
            // the enumeration finishes.
            foreach (var evt in _fileProtectionEventsStore.ListenEvents(context.CancellationToken))
            {
                // The try sits inside the loop, so a failed mapping or write for one event is
                // logged and reported. The loop then continues with the next event instead of
                // ending the stream.
                try
                {
                    var protoEvent = _mapper.Map<FileProtectionEvent, FileActivityEvent>(evt);
                    await responseStream.WriteAsync(protoEvent);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                    _crashReporting?.SendException(ex);
                }
            }
        }

        public override Task<DefaultCommandResponse> Start(gRPCContracts.FileProtectionSettings settings, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(async () =>
            {
                // The contract type and the core model share the name FileProtectionSettings, so
                // both are fully qualified to tell the mapping source from its target.
                await _fileProtection.Start(_mapper.Map<gRPCContracts.FileProtectionSettings, ThreatProtectionService.Core.Models.FileActivity.FileProtectionSettings>(settings));
            }, _logger, _crashReporting);
        }

        public override Task<DefaultCommandResponse> Stop(Empty request, ServerCallContext context)
        {
            return DefaultCommandResponseHelper.ExecuteAsTask(async () =>
            {
                await _fileProtection.Stop();
            }, _logger, _crashReporting);
        }

        public override Task<FileProtectionState> GetCurrentState(Empty request, ServerCallContext context)
        {
            _logger.Debug("Getting Files Monitor Status");
            // Only IsStarted is reported; no other state field is filled.
            var result = new FileProtectionState
            {
                Enabled = _fileProtection.IsStarted
            };
            return Task.FromResult(result);
        }

        public override Task<FilesInScan> GetFilesInScan(Empty request, ServerCallContext context)
        {
            _logger.Debug("Getting Files being scanned");
            var result = new FilesInScan();
            // The whole mapped sequence is appended to the repeated field in one call, so Files
            // stays empty when the repository returns no entries.
            result.Files.Add(_mapper.Map<System.Collections.Generic.IEnumerable<FileInScanInfo>, System.Collections.Generic.IEnumerable<FileInScan>>(_filesInScanRepository.Get()));
            return Task.FromResult(result);
        }

        public override Task<FileActivities> GetFileProtectionHistory(RetrieveConfig request, ServerCallContext context)
        {
            // Take and Skip are passed to the repository unchanged, with no range checks at this
            // layer.
            _logger.Debug($"Getting Files scan history. Taking: [{request.Take}], skipping: [{request.Skip}]");
            var result = new FileActivities();
            result.Details.Add(_mapper.Map<ThreatProtectionService.Core.Models.FileActivity.FileActivityDetails[], gRPCContracts.FileActivityDetails[]>(_fileActivityRepository.Get(request.Take, request.Skip)));
            return Task.FromResult(result);
        }

        public override Task<DefaultCommandResponse> CancelFileScanning(CancelScan request, ServerCallContext context)
        {
            // This method is not wrapped by the helper, so Guid.Parse throwing FormatException on
            // a malformed ScanId reaches gRPC, and the client gets an error status instead of a
            // DefaultCommandResponse. IsSuccess carries the boolean returned by Cancel.
            var res = _fileScanCancellation.Cancel(System.Guid.Parse(request.ScanId));
            return Task.FromResult(new DefaultCommandResponse {IsSuccess = res});
        }

        public override Task<DefaultCommandResponse> ClearFileProtectionHistory(Empty request, ServerCallContext context)
        {
            _logger.Info("Deleting file activity history");
            // Called directly, so a repository exception surfaces as a failed call. Once DeleteAll
            // returns, the response is always Success.
            _fileActivityRepository.DeleteAll();
            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }

        public override Task<DefaultCommandResponse> SetDeepScanStatus(gRPCContracts.DeepScanStatusRequest request, ServerCallContext context)
        {
            // Unlike Start and Stop, this lambda is synchronous; ExecuteAsTask accepts both forms
            // here.
            return DefaultCommandResponseHelper.ExecuteAsTask(() =>
            {
                _fileProtection.SetDeepScanStatus(_mapper.Map<gRPCContracts.DeepScanStatusRequest, ThreatProtectionService.Core.Models.FileScanner.DeepScanStatusRequest>(request));
            }, _logger, _crashReporting);
        }
    }
}
