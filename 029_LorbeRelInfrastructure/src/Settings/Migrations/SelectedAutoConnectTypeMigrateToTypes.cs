using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class SelectedAutoConnectTypeMigrateToTypes
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        // A missing list becomes just None. Otherwise the old single SelectedAutoConnectType
        // replaces any existing list.
        if (currentSettingsDto.SelectedAutoConnectTypes == null)
        {
            currentSettingsDto.SelectedAutoConnectTypes = new[]
            {
                AutoConnectType.None
            };
            return;
        }
        currentSettingsDto.SelectedAutoConnectTypes = new[] { currentSettingsDto.SelectedAutoConnectType };
    }
}
