/*
 * Clears every stored recent server by replacing the list with a new empty one. It does this
 * unconditionally, and the settings argument is not read.
 */
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class StoredRecentResetMigration
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        currentSettingsDto.RecentServers = new List<StoredRecent>();
    }
}
