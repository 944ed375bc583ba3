/*
 * Message classes, one for each file protection command or query, nested in a static class so that
 * each is named like FileProtectionCommands.Start. The empty classes carry no data and are told
 * apart by their type alone. The paging, range and date fields have no limits or checks here, so
 * the receiver has to validate them.
 */
namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// File protection commands and queries the app sends to the service over the pipe.
/// </summary>
public static class FileProtectionCommands
{
    public class Start
    {
        public bool DeepScanEnabled { get; set; }
        public string AccessToken { get; set; }
    }

    public class Stop
    {
    }

    public class ClearHistory
    {
    }

    public class SetDeepScanStatus
    {
        public bool Enabled { get; set; }
    }

    public class UnquarantineFile
    {
        public Guid Id { get; set; }
        public string RestoreFolderPath { get; set; }
        public bool Overwrite { get; set; }
    }

    public class DeleteFileFromHistory
    {
        public Guid Id { get; set; }
    }

    public class DeleteQuarantinedFile
    {
        public Guid Id { get; set; }
    }

    public class StartSystemScan
    {
        public string ScanPath { get; set; }
    }

    public class StopSystemScan
    {
    }

    public class GetCurrentState
    {
    }

    public class GetHistory
    {
        public int Take { get; set; }
        public int Skip { get; set; }
    }

    public class GetQuarantinedHistory
    {
        public int Take { get; set; }
        public int Skip { get; set; }
    }

    public class GetFileProtectionStatistics
    {
        public int DetectedMalwareDaysRange { get; set; }
    }

    public class GetFileProtectionDailySummary
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
