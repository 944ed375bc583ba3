/*
 * Wraps the file protection gRPC service. Every call asks the client factory for a client, sends
 * one request with a deadline, and mostly turns failures into log entries or default results
 * instead of exceptions. Start, Stop, ClearHistory and SetDeepScanStatus treat a reply with
 * IsSuccess false as a refusal and log its Error text as a warning. Queries map protobuf replies
 * into core model types through AutoMapper and return an empty list on failure.
 * ConnectToFileScanner is the one long-lived call: it keeps the server stream in a field while
 * reading it and forwards each mapped event to the event handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.ThreatProtection.Grpc;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using FileActivityEvent = gRPCContracts.FileActivityEvent;
using FileActivityDetails = LorbeRel.Core.Models.ThreatProtection.FileActivityDetails;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp
{
    /// <summary>
    /// Each method resolves the gRPC client through the factory at call time, so the client is
    /// never cached in this class.
    /// </summary>
    public class FileProtectionTcpClient : IFileProtectionTcpClient
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IFileProtectionEventHandler _eventHandler;
        private readonly IFileProtectionClientFactory _clientFactory;
        private readonly IMapper _mapper;
        /// <summary>
        /// Receives a stream failure together with the still-open stream, before this class
        /// disposes it.
        /// </summary>
        private readonly IFileActivityStreamExceptionHandler _fileActivityStreamExceptionHandler;
        /// <summary>
        /// The file activity stream ConnectToFileScanner is reading, null when none is open.
        /// </summary>
        private AsyncServerStreamingCall<FileActivityEvent> _fileActivityStream;

        /// <summary>
        /// Only stores the injected dependencies; nothing is validated or contacted until a method
        /// runs.
        /// </summary>
        public FileProtectionTcpClient(
            IFileProtectionClientFactory clientFactory,
            IMapper mapper,
            IFileProtectionEventHandler eventHandler,
            IFileActivityStreamExceptionHandler fileActivityStreamExceptionHandler)
        {
            _eventHandler = eventHandler;
            _clientFactory = clientFactory;
            _mapper = mapper;
            _fileActivityStreamExceptionHandler = fileActivityStreamExceptionHandler;
        }

        public async Task Start(bool deepScanEnabled)
        {
            try
            {
                // The deadline argument here is 60, against 3 for every other call in this class,
                // because a start request is given far longer to complete.
                var response = await _clientFactory.GetClient().StartAsync(new FileProtectionSettings
                {
                    DeepScanEnabled = deepScanEnabled
                },
                deadline: GrpcHelper.AsDeadline(60));

                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("Start timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to start file protection service", e);
            }
        }

        public async Task Stop()
        {
            try
            {
                var response = await _clientFactory.GetClient().StopAsync(new Empty(), deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("Stop timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to stop file protection service", e);
            }
        }

        /// <summary>
        /// Unlike the other methods, this has no try/catch, so an RPC failure or timeout reaches
        /// the caller as an exception.
        /// </summary>
        public async Task<bool> IsStarted()
        {
            var response = await _clientFactory.GetClient().GetCurrentStateAsync(new Empty(), deadline: GrpcHelper.AsDeadline(3));

            // A null reply counts as not started.
            return response?.Enabled ?? false;
        }

        /// <summary>
        /// Reads the service's file activity stream until it ends or ct is cancelled, passing each
        /// event on to the event handler. A failure of the stream goes to the stream exception
        /// handler; a cancellation ends the read quietly.
        /// </summary>
        public async Task ConnectToFileScanner(System.Threading.CancellationToken ct)
        {
            try
            {
                // The call is bound to ct, so cancelling ct also cancels the stream on the gRPC
                // side.
                _fileActivityStream = _clientFactory.GetClient().GetFileActivityEvents(new Empty(), cancellationToken: ct);
                while (await _fileActivityStream.ResponseStream.MoveNext(ct))
                {
                    // Each event is awaited before the next MoveNext, so events are handled one at
                    // a time and in arrival order.
                    await _eventHandler.HandleAsync(_mapper.Map<LorbeRel.Core.Models.ThreatProtection.FileActivityEvent>(_fileActivityStream.ResponseStream.Current));
                }
            }
            catch (Exception e) when (!ct.IsCancellationRequested)
            {
                await _fileActivityStreamExceptionHandler.Handle(_fileActivityStream, e);
            }
            finally
            {
                // This runs after the catch, so the exception handler sees the stream before it is
                // disposed; clearing the field marks that no stream is open.
                _fileActivityStream?.Dispose();
                _fileActivityStream = null;
            }
        }

        /// <summary>
        /// Start and Stop already catch their own exceptions, so this outer catch only covers
        /// whatever escapes them.
        /// </summary>
        public async Task SetFilesMonitoringStatus(bool enabled, bool deepScanEnabled)
        {
            try
            {
                if (enabled)
                {
                    await Start(deepScanEnabled);
                }
                else
                {
                    await Stop();
                }
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to set files monitoring status", e);
            }
        }

        public async Task<IEnumerable<FileInScanInfo>> GetNowScanning()
        {
            try
            {
                var response = await _clientFactory.GetClient()
                    .GetFilesInScanAsync(
                        new Empty(),
                        deadline: GrpcHelper.AsDeadline(3));
                // Mapping uses the explicit source and destination sequence types, so each
                // protobuf FileInScan becomes a FileInScanInfo.
                return _mapper.Map<IEnumerable<gRPCContracts.FileInScan>, IEnumerable<FileInScanInfo>>(response?.Files);
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("GetNowScanning timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get file now scanning list", e);
            }
            // Reached only after a caught failure, so callers get an empty list instead of null or
            // an exception.
            return new List<FileInScanInfo>();
        }
        

        /// <summary>
        /// take and skip go to the service unchanged; for example take 20, skip 40 asks for the
        /// third page of 20 entries.
        /// </summary>
        public async Task<IEnumerable<FileActivityDetails>> GetHistory(int take, int skip)
        {
            try
            { 
                var response = await _clientFactory.GetClient()
                    .GetFileProtectionHistoryAsync(new RetrieveConfig
                    {
                        Take = take,
                        Skip = skip,
                    }, deadline: GrpcHelper.AsDeadline(3));

                return _mapper.Map<IEnumerable<gRPCContracts.FileActivityDetails>, IEnumerable<FileActivityDetails>>(response?.Details);
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("GetHistory timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get file history list", e);
            }
            return new List<FileActivityDetails>();
        }

        public async Task ClearHistory()
        {
            try
            {
                var response = await _clientFactory.GetClient().ClearFileProtectionHistoryAsync(new Empty(), deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex) when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("ClearHistory timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to clear file history", e);
            }
        }

        public async Task<bool> CancelScan(Guid scanId)
        {
            try
            {
                var response =
                    await _clientFactory.GetClient().CancelFileScanningAsync(
                        new CancelScan
                        {
                            ScanId = scanId.ToString()
                        },
                        deadline: GrpcHelper.AsDeadline(3));

                // A reply with IsSuccess false returns false without logging anything, unlike the
                // timeout and exception paths below.
                return response.IsSuccess;
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("CancelScan timeout.");
                return false;
            }
            catch (Exception e)
            {
                _log.ErrorException($"Failed to cancel scan with id [{scanId}]", e);
                return false;
            }
        }

        public async Task SetDeepScanStatus(bool enabled)
        {
            try
            {
                var response = await _clientFactory.GetClient().SetDeepScanStatusAsync(new DeepScanStatusRequest { Enabled = enabled }, deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("SetDeepScanStatus timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException($"Failed to set deep scan status: {enabled}", e);
            }
        }
    }
}
