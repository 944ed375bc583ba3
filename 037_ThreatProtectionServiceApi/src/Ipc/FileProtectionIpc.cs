/*
 * Exposes file protection over IPC. The constructor registers one handler per message type on the
 * command and query targets, and Dispose removes the same set. Each handler forwards to one of two
 * places: the engine (_fileProtection) for start, stop, deep scan, quarantine actions and system
 * scans, or the feature store (_fileProtectionFeature) for history, statistics and daily
 * summaries. Every handler logs a failure, passes the exception through WithNgReason and rethrows
 * it. Handlers that change history publish a FileHistoryUpdated event on the event source.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.PrineVan.FileProtection;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// Its lifetime bounds the handlers: disposing it detaches every handler the constructor added, so
/// messages of these types get no handler here afterwards.
/// </summary>
public class FileProtectionIpc : IDisposable
{
    private readonly ILogger<FileProtectionIpc> _logger;
    /// <summary>
    /// Holds the handlers that return only completion; the commands registered on it carry no
    /// result.
    /// </summary>
    private readonly ICommandTarget _commandTarget;
    /// <summary>
    /// Holds the handlers that return a value; the result type is part of each registration.
    /// </summary>
    private readonly IQueryTarget _queryTarget;

    private readonly IFileProtection _fileProtection;
    private readonly IFileProtectionFeature _fileProtectionFeature;
    private readonly IEventSource _events;

    public FileProtectionIpc(
        ILogger<FileProtectionIpc> logger,
        IFileProtection fileProtection,
        IFileProtectionFeature fileProtectionFeature,
        IEventSource events,
        ICommandTarget commandTarget,
        IQueryTarget queryTarget
    )
    {
        _logger = logger;
        _fileProtection = fileProtection;
        _fileProtectionFeature = fileProtectionFeature;
        _events = events;

        _commandTarget = commandTarget;
        _queryTarget = queryTarget;

        // Each command type maps to exactly one handler here, and Dispose removes by the same
        // type.
        _commandTarget.Add<FileProtectionCommands.Start>(Start);
        _commandTarget.Add<FileProtectionCommands.Stop>(Stop);
        _commandTarget.Add<FileProtectionCommands.ClearHistory>(ClearFileProtectionHistory);
        _commandTarget.Add<FileProtectionCommands.SetDeepScanStatus>(SetDeepScanStatus);
        _commandTarget.Add<FileProtectionCommands.UnquarantineFile>(UnquarantineFile);
        _commandTarget.Add<FileProtectionCommands.DeleteFileFromHistory>(DeleteFileFromHistory);
        _commandTarget.Add<FileProtectionCommands.DeleteQuarantinedFile>(DeleteQuarantinedFile);
        _commandTarget.Add<FileProtectionCommands.StartSystemScan>(StartSystemScan);
        _commandTarget.Add<FileProtectionCommands.StopSystemScan>(StopSystemScan);

        // A query is keyed by the message type plus its result type, so the Remove in Dispose must
        // name the same pair to match.
        _queryTarget.Add<FileProtectionCommands.GetCurrentState, bool>(GetCurrentState);
        _queryTarget.Add<FileProtectionCommands.GetHistory, FileActivityDetails[]>(GetFileProtectionHistory);
        _queryTarget.Add<FileProtectionCommands.GetQuarantinedHistory, FileActivityDetails[]>(GetQuarantinedFileProtectionHistory);
        _queryTarget.Add<FileProtectionCommands.GetFileProtectionStatistics, FileProtectionStatistics>(
            GetFileProtectionStatistics
        );
        _queryTarget.Add<FileProtectionCommands.GetFileProtectionDailySummary, FileProtectionDailySummary[]>(GetDailySummary);
    }

    private async Task Start(FileProtectionCommands.Start start, CancellationToken ct)
    {
        try
        {
            // Only the deep scan flag from the message goes into the settings; the access token is
            // passed as a separate argument.
            await _fileProtection.Start(new FileProtectionSettings { DeepScanEnabled = start.DeepScanEnabled }, start.AccessToken);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to start File Protection");
            // For an NgException this adds its Result as "Reason" data; the bare `throw;` then
            // rethrows the same exception with its original stack trace.
            exception.WithNgReason();
            throw;
        }
    }

    private async Task Stop(FileProtectionCommands.Stop _, CancellationToken ct)
    {
        try
        {
            await _fileProtection.Stop();
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to stop File Protection");
            exception.WithNgReason();
            throw;
        }
    }

    /// <summary>
    /// The detected count is limited to the day range from the query, while the quarantined count
    /// is requested with no range.
    /// </summary>
    private Task<FileProtectionStatistics> GetFileProtectionStatistics(FileProtectionCommands.GetFileProtectionStatistics query,
        CancellationToken ct)
    {
        try
        {
            // The feature calls run before Task.FromResult, so their exceptions are thrown
            // synchronously and land in this catch instead of in a faulted task.
            return Task.FromResult(new FileProtectionStatistics
            {
                DetectedMalwareCount = _fileProtectionFeature.GetScannedMalwareCount(query.DetectedMalwareDaysRange),
                QuarantinedMalwareCount = _fileProtectionFeature.GetQuarantinedMalwareCount()
            });
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to get file protection statistics");
            exception.WithNgReason();
            throw;
        }
    }

    private Task<bool> GetCurrentState(FileProtectionCommands.GetCurrentState _, CancellationToken ct)
    {
        try
        {
            // Only reads the engine's started flag; this query starts or stops nothing.
            return Task.FromResult(_fileProtection.IsStarted);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to get File Protection current state");
            exception.WithNgReason();
            throw;
        }
    }

    private Task<FileActivityDetails[]> GetFileProtectionHistory(FileProtectionCommands.GetHistory history, CancellationToken ct)
    {
        try
        {
            // Paging values from the message go straight through, in Take then Skip order.
            return Task.FromResult(_fileProtectionFeature.GetMalwareHistory(history.Take, history.Skip));
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to get File Protection history");
            exception.WithNgReason();
            throw;
        }
    }

    private Task<FileActivityDetails[]> GetQuarantinedFileProtectionHistory(FileProtectionCommands.GetQuarantinedHistory history,
        CancellationToken ct)
    {
        try
        {
            // Same paging as the full history, but read from the quarantined list.
            return Task.FromResult(_fileProtectionFeature.GetQuarantinedMalwareHistory(history.Take, history.Skip));
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to get quarantined File Protection history");
            exception.WithNgReason();
            throw;
        }
    }

    private async Task ClearFileProtectionHistory(FileProtectionCommands.ClearHistory _, CancellationToken ct)
    {
        try
        {
            // Quarantined entries are kept. The event is published only after the clear succeeds,
            // so a failed clear sends no update.
            _fileProtectionFeature.ClearHistoryKeepingQuarantined();
            await PublishHistoryUpdated(ct);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to clear File Protection history");
            exception.WithNgReason();
            throw;
        }
    }

    private Task SetDeepScanStatus(FileProtectionCommands.SetDeepScanStatus status, CancellationToken ct)
    {
        try
        {
            // Completes synchronously; an exception from the engine is caught below rather than
            // returned in a task.
            _fileProtection.SetDeepScanStatus(status.Enabled);
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to set deep scan status");
            exception.WithNgReason();
            throw;
        }
    }

    private async Task UnquarantineFile(FileProtectionCommands.UnquarantineFile file, CancellationToken ct)
    {
        try
        {
            // The restore folder and overwrite choice come from the caller as given.
            _fileProtection.UnquarantineFile(file.Id, file.RestoreFolderPath, file.Overwrite);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to unquarantine a file");
            exception.WithNgReason();
            throw;
        }
        finally
        {
            // Runs after the catch has logged and rethrown, so the history event is published
            // whether the restore succeeded or threw.
            await PublishHistoryUpdated(ct);
        }
    }

    private async Task DeleteFileFromHistory(FileProtectionCommands.DeleteFileFromHistory file, CancellationToken ct)
    {
        try
        {
            // Unlike the quarantine handlers, this publishes the update only when the deletion
            // succeeds.
            _fileProtectionFeature.DeleteHistoryEntry(file.Id);
            await PublishHistoryUpdated(ct);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to delete a file from history");
            exception.WithNgReason();
            throw;
        }
    }

    private async Task DeleteQuarantinedFile(FileProtectionCommands.DeleteQuarantinedFile file, CancellationToken ct)
    {
        try
        {
            // Goes through the engine rather than the feature store.
            _fileProtection.DeleteQuarantinedFile(file.Id);
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to delete a quarantined file");
            exception.WithNgReason();
            throw;
        }
        finally
        {
            // As with unquarantine, the finally block publishes the event even when deletion
            // fails.
            await PublishHistoryUpdated(ct);
        }
    }

    private Task StartSystemScan(FileProtectionCommands.StartSystemScan scan, CancellationToken ct)
    {
        try
        {
            // The handler returns as soon as the engine call returns; no event is published here
            // for the scan.
            _fileProtection.StartSystemScan(scan.ScanPath);
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to start a system scan");
            exception.WithNgReason();
            throw;
        }
    }

    private Task StopSystemScan(FileProtectionCommands.StopSystemScan _, CancellationToken ct)
    {
        try
        {
            // Like the start call, the handler completes right after the call and publishes no
            // event.
            _fileProtection.StopSystemScan();
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            _logger.LogErrorReport(exception, "Failed to stop a system scan");
            exception.WithNgReason();
            throw;
        }
    }

    private Task<FileProtectionDailySummary[]> GetDailySummary(FileProtectionCommands.GetFileProtectionDailySummary query,
        CancellationToken ct)
    {
        try
        {
            _logger.LogDebug("Querying FileProtection daily summary");

            // The From and To bounds from the query are passed unchanged; the feature method
            // receives them in that order.
            return Task.FromResult(_fileProtectionFeature.GetDailySummaries(query.From, query.To));
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed get malware daily counts");
            ex.WithNgReason();
            throw;
        }
    }

    private async Task PublishHistoryUpdated(CancellationToken ct)
    {
        // The FileHistoryUpdated instance has no payload and serves only as a signal.
        // FileProtectionException.FromPipeError is handed to Publish alongside it, and
        // ConfigureAwait(false) lets the continuation run without the caller's context.
        await _events.Publish<FileHistoryUpdated>(new FileHistoryUpdated(), FileProtectionException.FromPipeError, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Mirrors the constructor one for one: nine commands and five queries. A handler added above
    /// without a matching Remove here would stay attached after disposal.
    /// </summary>
    public void Dispose()
    {
        _commandTarget.Remove<FileProtectionCommands.Start>();
        _commandTarget.Remove<FileProtectionCommands.Stop>();
        _commandTarget.Remove<FileProtectionCommands.ClearHistory>();
        _commandTarget.Remove<FileProtectionCommands.SetDeepScanStatus>();
        _commandTarget.Remove<FileProtectionCommands.UnquarantineFile>();
        _commandTarget.Remove<FileProtectionCommands.DeleteFileFromHistory>();
        _commandTarget.Remove<FileProtectionCommands.DeleteQuarantinedFile>();
        _commandTarget.Remove<FileProtectionCommands.StartSystemScan>();
        _commandTarget.Remove<FileProtectionCommands.StopSystemScan>();

        _queryTarget.Remove<FileProtectionCommands.GetCurrentState, bool>();
        _queryTarget.Remove<FileProtectionCommands.GetHistory, FileActivityDetails[]>();
        _queryTarget.Remove<FileProtectionCommands.GetQuarantinedHistory, FileActivityDetails[]>();
        _queryTarget.Remove<FileProtectionCommands.GetFileProtectionStatistics, FileProtectionStatistics>();
        _queryTarget.Remove<FileProtectionCommands.GetFileProtectionDailySummary, FileProtectionDailySummary[]>();
    }
}
