/*
 * Tracks the connection preferences migration by ConnectionPreferencesConfig.MigrationId. It
 * defaults to the same connection config file as the flow migration but uses its own id.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;

namespace LorbeRel.Core.Models.Settings;

public sealed class ConnectionPreferencesMigrationStatus : SettingsMigrationStatus
{
    public ConnectionPreferencesMigrationStatus(string databasePath, ILogger<ConnectionPreferencesMigrationStatus> logger)
        : base(databasePath, ConnectionPreferencesConfig.MigrationId, logger)
    {
    }

    public ConnectionPreferencesMigrationStatus(ILogger<ConnectionPreferencesMigrationStatus> logger)
        : this(ApplicationPaths.ServiceConfig.ConnectionConfigFile, logger)
    {
    }
}
