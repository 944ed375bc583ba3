/*
 * Ties the app kill switch migration to its fixed migration id. The logger-only constructor checks
 * the service config file, and the other constructor takes the database path from the caller.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Settings;

public sealed class AppKillSwitchMigrationStatus : SettingsMigrationStatus
{
    public AppKillSwitchMigrationStatus(string databasePath, ILogger<AppKillSwitchMigrationStatus> logger)
        : base(databasePath, "8b4d1c6e-2f37-4a95-9e0b-5c7a3d2f8e41", logger)
    {
    }

    public AppKillSwitchMigrationStatus(ILogger<AppKillSwitchMigrationStatus> logger)
        : this(ApplicationPaths.ServiceConfig.FilePath, logger)
    {
    }
}
