/*
 * Rewrites auto-connect settings stored as display phrases into the string forms of
 * AutoConnectTarget and ServerGroup values. The primary selection maps each known phrase to a
 * server group. It becomes QuickConnect when it is empty or "Recommended server". The target and
 * secondary selection only get that QuickConnect case. Any value that matches no phrase is left
 * unchanged.
 */
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class LocalizationMigration
    {
        public static void Migrate(Core.Interfaces.Settings.ISettings settings, SettingsDto currentSettingsDto)
        {
            // IsNullOrEmpty is tested first, and the short-circuit || keeps Equals from being
            // called on a null string. Equals is case-sensitive here, so "double vpn" matches no
            // branch and stays as it is.
            if (currentSettingsDto.AutoConnectPrimarySelection.IsNullOrEmpty()
                || currentSettingsDto.AutoConnectPrimarySelection.Equals("Recommended server"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = AutoConnectTarget.QuickConnect.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("Standard VPN servers"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.Standard.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("Double VPN"))
            {
                // For example, a stored "Double VPN" is replaced by the string form of
                // ServerGroup.Double.
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.Double.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("Onion Over VPN"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.Onion.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("Dedicated IP"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.DedicatedIp.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("P2P"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.P2P.ToString();
            }
            else if (currentSettingsDto.AutoConnectPrimarySelection.Equals("Obfuscated Servers"))
            {
                currentSettingsDto.AutoConnectPrimarySelection = Core.Models.Servers.ServerGroup.Obfuscated.ToString();
            }

            if (currentSettingsDto.AutoConnectTarget.IsNullOrEmpty()
                || currentSettingsDto.AutoConnectTarget.Equals("Recommended server"))
            {
                currentSettingsDto.AutoConnectTarget = AutoConnectTarget.QuickConnect.ToString();
            }

            // Unlike the primary selection, a group phrase such as "P2P" in the secondary
            // selection is not translated here and is kept verbatim.
            if (currentSettingsDto.AutoConnectSecondarySelection.IsNullOrEmpty()
                || currentSettingsDto.AutoConnectSecondarySelection.Equals("Recommended server"))
            {
                currentSettingsDto.AutoConnectSecondarySelection = AutoConnectTarget.QuickConnect.ToString();
            }
        }
    }
}
