namespace ThreatProtectionService.Core.Interfaces.FileScanner;

/// <summary>
/// Decides from a file's security zone (its Zone.Identifier) whether it must be scanned.
/// </summary>
public interface IFileRequiresScanValidator
{
    bool Validate(int zone);
}
