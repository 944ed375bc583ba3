/*
 * Tracks the connection flow migration by ConnectionFlowConfig.MigrationId. By default it checks
 * the connection config file, which the preferences migration status also uses with a different
 * id.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Settings;

public sealed class ConnectionFlowMigrationStatus : SettingsMigrationStatus
{
    public ConnectionFlowMigrationStatus(string databasePath, ILogger<ConnectionFlowMigrationStatus> logger)
        : base(databasePath, ConnectionFlowConfig.MigrationId, logger)
    {
    }

    public ConnectionFlowMigrationStatus(ILogger<ConnectionFlowMigrationStatus> logger)
        : this(ApplicationPaths.ServiceConfig.ConnectionConfigFile, logger)
    {
    }
}
