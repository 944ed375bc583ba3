/*
 * Turns on the full-mode kill switch flag whenever the kill switch is on, and never turns it off.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class KillSwitchModesMigration
{
    public static void Migrate(SettingsDto currentSettingsDto)
    {
        if (currentSettingsDto.InternetKillSwitch)
        {
            currentSettingsDto.InternetKillSwitchInFullMode = true;
        }
    }
}
