namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// Published to the app after the file protection history changed, so it reloads its view.
/// </summary>
public class FileHistoryUpdated
{
}
