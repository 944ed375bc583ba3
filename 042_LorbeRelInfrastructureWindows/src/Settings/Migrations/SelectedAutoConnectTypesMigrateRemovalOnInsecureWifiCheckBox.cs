/*
 * Rewrites the stored auto-connect types into the current set. Off, or a missing list, collapses
 * to just Off. Either insecure Wi-Fi type brings in both of them. PublicWiFi and Ethernet are
 * kept, and every other value is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class SelectedAutoConnectTypesMigrateRemovalOnInsecureWifiCheckBox
    {
        public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
        {
            var selectedAutoConnectTypesNew = new List<AutoConnectType>();
            // Off takes priority, so [Off, Ethernet] becomes [Off]. An empty array skips this
            // check and ends up as an empty array.
            if (currentSettingsDto.SelectedAutoConnectTypes == null || currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.Off))
            {
                currentSettingsDto.SelectedAutoConnectTypes = new[] { AutoConnectType.Off };
                return;
            }

            if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.PublicAndUnknownInsecureWiFi) ||
                currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.UnknownInsecureWifi))
            {
                // Both values are added together whichever one was present. For example,
                // [UnknownInsecureWifi, Ethernet] becomes [PublicAndUnknownInsecureWiFi,
                // UnknownInsecureWifi, Ethernet].
                selectedAutoConnectTypesNew.Add(AutoConnectType.PublicAndUnknownInsecureWiFi);
                selectedAutoConnectTypesNew.Add(AutoConnectType.UnknownInsecureWifi);
            }

            if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.PublicWiFi))
                selectedAutoConnectTypesNew.Add(AutoConnectType.PublicWiFi);

            if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.Ethernet))
                selectedAutoConnectTypesNew.Add(AutoConnectType.Ethernet);

            currentSettingsDto.SelectedAutoConnectTypes = selectedAutoConnectTypesNew.ToArray();
        }
    }
}
