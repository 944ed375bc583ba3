using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    /// <summary>
    /// Settings carried over from a version before 6.27: their stored recent servers are in the older
    /// form, so they are dropped (the one step of this folder that fits today's settings).
    /// </summary>
    public static class NlMigrationV1
    {
        public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
        {
            StoredRecentResetMigration.Migrate(settings, currentSettingsDto);
        }
    }
}
