using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class SelectedAutoConnectTypeMigrateToTypes
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        // A missing list becomes the old single SelectedAutoConnectType; an existing list is kept.
        if (currentSettingsDto.SelectedAutoConnectTypes == null)
        {
            currentSettingsDto.SelectedAutoConnectTypes = new[] { currentSettingsDto.SelectedAutoConnectType };
        }
    }
}
