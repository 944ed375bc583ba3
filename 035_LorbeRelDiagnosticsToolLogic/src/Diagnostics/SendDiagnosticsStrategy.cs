/*
 * Builds a diagnostics archive, uploads it and any crash dumps as one help-desk ticket, and
 * returns the ticket id. Execute creates the archive, opens it for reading and compresses every
 * .dmp file in the dumps folder through CompressDumps. It then builds a TicketRequest whose first
 * attachment is the archive, named after a version parsed from the settings' folder paths,
 * followed by the dump attachments. A help-desk failure is logged, Explorer is opened on the
 * archive's folder so the file can be sent by hand, and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Liberation.Diagnostics.Core;
using Liberation.Diagnostics.Diagnostics;
using Liberation.HelpDesk;
using Liberation.HelpDesk.Contracts;
using Liberation.HelpDesk.Contracts.Errors;
using LorbeRel.DiagnosticsTool.Logic.Dumps;

namespace LorbeRel.DiagnosticsTool.Logic.Diagnostics;

public class SendDiagnosticsStrategy
{
    private readonly ILogger<SendDiagnosticsStrategy> _logger;
    private readonly LorbeRelDiagnostics _diagnostics;
    private readonly IHelpDeskClient _helpDeskClient;
    private readonly DumpCompressionManager _dumpCompressor;
    private readonly string _dumpsFolder;

    public SendDiagnosticsStrategy(
        LorbeRelDiagnostics diagnostics,
        IHelpDeskClient helpDeskClient,
        DumpCompressionManager dumpCompressor,
        string dumpsFolder,
        ILogger<SendDiagnosticsStrategy> logger)
    {
        _diagnostics = diagnostics;
        _helpDeskClient = helpDeskClient;
        _dumpCompressor = dumpCompressor;
        _dumpsFolder = dumpsFolder;
        _logger = logger;
    }

    /// <summary>
    /// Returns the help-desk ticket id; the archive is kept on disk in every case. The crash dumps
    /// in the dumps folder go with it, each compressed beside its dump.
    /// </summary>
    public async Task<int> Execute(DiagnosticsSettings settings, CancellationToken token)
    {
        var diagnosticsZip = await _diagnostics.CreateArchive(settings);
        // The stream stays open until Execute returns, which covers the upload, and it is disposed
        // whether the ticket succeeds or fails.
        using var diagnosticsZipStream = File.OpenRead(diagnosticsZip);
        // Dumps are compressed before the try, so a compression failure or a cancellation of token
        // escapes without the Explorer fallback; token is used only here, not for the archive or
        // the upload.
        var dumps = await CompressDumps(token);

        try
        {
            var request = new TicketRequest
            {
                Name = "LorbeRel_Windows_Diagnostics",
                Subject = "Windows diagnostics report",
                Message = "Windows diagnostics report",
                Attachments = new List<Attachment>(1)
                {
                    new()
                    {
                        Name = GetZipFileName(settings),
                        Data = diagnosticsZipStream
                    }
                }
            };
            request.Attachments.AddRange(dumps);

            var ticketId = await _helpDeskClient.SendTicket(request);
            _logger.LogInformation("Diagnostics has been sent successfully. Ticket id is {ticketId}", ticketId);

            return ticketId;
        }
        catch (HelpDeskFailedException ex)
        {
            // Only HelpDeskFailedException takes the manual-send path; any other exception from
            // SendTicket propagates without opening Explorer.
            _logger.LogError("Failed to upload diagnostics archive");
            _logger.LogError(ex.ToString());
            _logger.LogError("Log must be sent manually");
            NavigateToLogsDirectory(diagnosticsZip);
            throw;
        }
        finally
        {
            _logger.LogInformation("Finished obtaining diagnostics. Diagnostics archive can be found here:");
            _logger.LogInformation(diagnosticsZip);
        }
    }

    /// <summary>
    /// The dumps Windows Error Reporting wrote to the dumps folder (the dump screens turn it on),
    /// compressed as the dump screens compress them; the upload disposes each stream.
    /// </summary>
    private async Task<List<Attachment>> CompressDumps(CancellationToken token)
    {
        var dumps = new List<Attachment>();
        // A missing dumps folder gives an empty list, and the ticket then carries only the
        // archive; the search does not look in subfolders.
        foreach (var dump in Directory.Exists(_dumpsFolder) ? Directory.GetFiles(_dumpsFolder, "*.dmp") : [])
        {
            var zip = Path.ChangeExtension(dump, "zip");
            await _dumpCompressor.CompressAsync(dump, zip, token);
            dumps.Add(new Attachment { Name = Path.GetFileName(zip), Data = File.OpenRead(zip) });
        }

        return dumps;
    }

    private static void NavigateToLogsDirectory(string logsDestination)
    {
        var directory = Path.GetDirectoryName(logsDestination);
        try
        {
            // A failure to launch Explorer is swallowed, so the rethrow in Execute still carries
            // the help-desk error.
            System.Diagnostics.Process.Start("explorer.exe", directory);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // ignored
        }
    }

    private string GetZipFileName(DiagnosticsSettings settings)
    {
        var version = ParseVersionFromPath(settings.FoldersPaths);
        _logger.LogInformation("Using version: {version}", version);

        return string.IsNullOrWhiteSpace(version)
            ? "DiagnosticsArchive.zip"
            : $"DiagnosticsArchive_{version}.zip";
    }

    /// <summary>
    /// Returns the first path whose last segment parses as a Version, or an empty string. Example:
    /// for {"...\Logs", "...\1.2.3"} it skips "Logs" and returns "1.2.3", which gives
    /// DiagnosticsArchive_1.2.3.zip. A segment "7" fails because Version needs at least
    /// major.minor, and a path ending in a separator has an empty last segment.
    /// </summary>
    private string ParseVersionFromPath(string[] paths)
    {
        foreach (var path in paths)
        {
            var folder = Path.GetFileName(path);
            _logger.LogInformation("Parsing directory: {path}, Evaluating folder as version: {versionString}", path,
                folder);

            if (Version.TryParse(folder, out _))
            {
                return folder;
            }
        }

        return string.Empty;
    }
}
