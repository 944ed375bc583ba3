namespace ThreatProtectionService.Infrastructure.Interfaces;

/// <summary>
/// Represents operations that ensures Libmangler database compatibility by removing incompatible database
/// when version changes are detected
/// </summary>
public interface ILibmanglerDbCompatibilityChecker
{
    /// <summary>
    /// Deletes the Libmangler database if it's incompatible with current version
    /// </summary>
    void DeleteIncompatibleDb(string currentLibmanglerVersion, string currentLibManglerDataPath);
}
