/*
 * Removes the data.db file from a data folder when the running version is older than the version
 * recorded in settings as last used. The assumption is that a newer version may have left a schema
 * the older one cannot read. It does nothing unless both version strings parse. A failed delete is
 * logged and swallowed, so the caller always continues.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtection.Contracts;
using ThreatProtectionService.Infrastructure.Files;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure;

public class LibmanglerDbCompatibilityChecker : ILibmanglerDbCompatibilityChecker
{
    private readonly IFile _fileOperations;
    private readonly ILogger<LibmanglerDbCompatibilityChecker> _logger;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;

    public LibmanglerDbCompatibilityChecker(
        IFile fileOperations,
        ILogger<LibmanglerDbCompatibilityChecker> logger,
        IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _fileOperations = fileOperations;
        _logger = logger;
        _settings = settings;
    }

    public void DeleteIncompatibleDb(string currentLibmanglerVersion, string currentLibManglerDataPath)
    {
        var lastUsedLibmanglerVersion = _settings.CurrentValue.LastUsedLibmanglerVersion;
        // Parsing failure on either side, including a null or empty setting, skips deletion.
        // Example: current "2.4.0" and last used "2.5.1" give 2.4.0 < 2.5.1, so the file is
        // deleted; for "2.5.1" against "2.5.1", or any upgrade, the method returns.
        if (!Version.TryParse(currentLibmanglerVersion, out var currentVersion) ||
            !Version.TryParse(lastUsedLibmanglerVersion, out var lastUsedVersion) || currentVersion >= lastUsedVersion)
        {
            return;
        }

        var dataDbPath = Path.Combine(currentLibManglerDataPath, "data.db");
        try
        {
            _logger.LogInformation(
                "Libmangler current version {CurrentLibmanglerVersion}, last used version {LastUsedLibmanglerVersion}. " +
                "Will try to delete {DataDbPath} DB with incompatible schema",
                currentLibmanglerVersion,
                lastUsedLibmanglerVersion,
                dataDbPath);
            _fileOperations.Delete(dataDbPath);
        }
        catch (Exception ex)
        {
            // The exception is reported rather than rethrown, so an undeletable file leaves the
            // caller running with the old database still present.
            _logger.LogErrorReport(ex, $"Failed to delete {dataDbPath}");
        }
    }
}
