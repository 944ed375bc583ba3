using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class SelectedAutoConnectTypeMigrateToTypes
    {
        public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
        {
            // A missing list becomes a one-entry array holding the old single SelectedAutoConnectType;
            // an existing list is kept.
            if (currentSettingsDto.SelectedAutoConnectTypes == null)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                currentSettingsDto.SelectedAutoConnectTypes = new AutoConnectType[] { currentSettingsDto.SelectedAutoConnectType };
#pragma warning restore CS0618 // Type or member is obsolete
            }
        }
    }
}
