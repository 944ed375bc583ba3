/*
 * Widens the auto-connect choice for users who had auto-connect on but the None type selected. For
 * example, AutoConnect true with [None] becomes [Ethernet, SecureWiFi, PublicWiFi]; otherwise
 * nothing changes.
 */
using System.Linq;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class ConnectOnAppLaunchMigration
{
    public static void Migrate(SettingsDto currentSettingsDto)
    {
        if (!currentSettingsDto.AutoConnect)
        {
            return;
        }

        if (!currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.None))
        {
            return;
        }

        currentSettingsDto.SelectedAutoConnectTypes = new[]
        {
            AutoConnectType.Ethernet,
            AutoConnectType.SecureWiFi,
            AutoConnectType.PublicWiFi
        };
    }
}
