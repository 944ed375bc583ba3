/*
 * Clears the stored recent servers by putting a new empty list in their place. All earlier entries
 * are discarded, whatever their content.
 */
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class StoredRecentResetMigration
    {
        public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
        {
            currentSettingsDto.RecentServers = new List<StoredRecent>();
        }
    }
}
