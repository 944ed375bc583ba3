/*
 * Rebuilds the auto-connect selection so that Untrusted and PublicWiFi are always chosen together.
 * A missing list, or one holding None, becomes [None]. Any other list is rebuilt in the fixed
 * order Untrusted, PublicWiFi, SecureWiFi, Ethernet, whatever its input order, and duplicates
 * collapse.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class SelectedAutoConnectTypesMigrateRemovalOnInsecureWifiCheckBox
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        // Starts empty, so an empty input list stays empty rather than turning into [None].
        List<AutoConnectType> mergedList = new();
        
        if (currentSettingsDto.SelectedAutoConnectTypes == null ||
            currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.None))
        {
            currentSettingsDto.SelectedAutoConnectTypes = new[]
            {
                AutoConnectType.None
            };
            return;
        }
        
        // Either member of the pair brings in both, so [PublicWiFi] becomes [Untrusted,
        // PublicWiFi].
        if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.Untrusted) ||
            currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.PublicWiFi))
        {
            mergedList.Add(AutoConnectType.Untrusted);
            mergedList.Add(AutoConnectType.PublicWiFi);
        }

        if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.SecureWiFi))
        {
            mergedList.Add(AutoConnectType.SecureWiFi);
        }

        if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.Ethernet))
        {
            mergedList.Add(AutoConnectType.Ethernet);
        }

        // Only the pair, SecureWiFi and Ethernet survive. For example, [Ethernet, PublicWiFi]
        // becomes [Untrusted, PublicWiFi, Ethernet].
        currentSettingsDto.SelectedAutoConnectTypes = mergedList.ToArray();
    }
}
