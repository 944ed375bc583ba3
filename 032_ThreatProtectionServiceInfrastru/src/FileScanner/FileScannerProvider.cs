/*
 * Supplies the scan callback that the adapter's native-callable delegate type describes, turning
 * one file-activity notification into an integer verdict. The callback skips entries with a blank
 * file name and strips a trailing ":Zone.Identifier" stream suffix from the path. It then sends a
 * FileScanCommand through MediatR, blocks until it completes, and maps the resulting threat type
 * to an int through the converter. Failures are logged and reported, and the callback then returns
 * either 0 or the converted default threat type.
 */
using System;
using System.Globalization;
using MediatR;
using NLog;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Infrastructure.Interfaces;
using ThreatProtectionService.Infrastructure.Models;

namespace ThreatProtectionService.Infrastructure.FileScanner;

public class FileScannerProvider : IFileScannerProvider
{
    private const string ZoneIdentifier = ":Zone.Identifier";

    private readonly ILogger _logger;
    private readonly IMediator _mediator;
    private readonly ICrashReporting _crashReporting;
    private readonly IThreatTypeConverter _typeConverter;

    public FileScannerProvider(ILogger logger, IMediator mediator, ICrashReporting crashReporting,
        IThreatTypeConverter typeConverter)
    {
        _logger = logger;
        _mediator = mediator;
        _crashReporting = crashReporting;
        _typeConverter = typeConverter;
    }

    /// <summary>
    /// The returned delegate is bound to this instance, so every callback uses this instance's
    /// logger, mediator, crash reporter and converter.
    /// </summary>
    public FileScanningAdapter.ScanDelegate GetScanner()
    {
        return Scan;
    }

    private int Scan(FileInformation fileInfo, int processId, int scanEvent)
    {
        if (!ShouldBeScanned(fileInfo))
        {
            // A blank name returns 0 straight away, without logging or sending any command.
            return 0;
        }

        try
        {
            _logger.Debug(
                $"File change detected. File name: {fileInfo.FileName} pId: {processId} event: {scanEvent}");

            ThreatType threatType;
            try
            {
                var command = new FileScanCommand
                {
                    FilePath = CleanFileName(fileInfo.FileName),
                    FileSource = fileInfo.FileSource,
                    ProcessId = processId,
                    ZoneIdentifier = fileInfo.ZoneIdentifier,
                    StreamType = fileInfo.StreamType,
                    HasAds = fileInfo.HasADS
                };

                // The delegate must hand back an int synchronously, so the calling thread waits
                // here until the mediator's handler finishes.
                threatType = _mediator.Send(command).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                _logger.Error(e);
                _crashReporting?.SendException(e);
                // A failed send still goes through the converter below, so the caller gets the
                // converted default ThreatType rather than the literal 0.
                threatType = default;
            }

            return _typeConverter.Convert(threatType);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Scan callback failed");
            _crashReporting?.SendException(e);
        }

        // This line is reached only when logging or the conversion itself throws.
        return 0;
    }

    private bool ShouldBeScanned(FileInformation fileInfo)
    {
        return !string.IsNullOrWhiteSpace(fileInfo.FileName);
    }

    private string CleanFileName(string filename)
    {
        // The suffix match ignores case, so "C:\a.txt:zone.identifier" becomes "C:\a.txt" by
        // cutting the 16 characters of ":Zone.Identifier". Any other name is returned unchanged.
        return filename.EndsWith(ZoneIdentifier, true, CultureInfo.InvariantCulture)
            ? filename.Substring(0, filename.Length - ZoneIdentifier.Length)
            : filename;
    }
}
