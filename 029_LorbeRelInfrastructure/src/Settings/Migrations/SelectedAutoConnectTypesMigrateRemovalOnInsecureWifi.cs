/*
 * Removes the Untrusted auto-connect type from the stored selection. A missing list, or any list
 * holding None, collapses to just [None].
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

public static class SelectedAutoConnectTypesMigrateRemovalOnInsecureWifi
{
    public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
    {
        // Copied before the null check, so it is null exactly when the early return below is
        // taken.
        List<AutoConnectType> mergedList = currentSettingsDto.SelectedAutoConnectTypes?.ToList();
        
        if (currentSettingsDto.SelectedAutoConnectTypes == null ||
            currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.None))
        {
            currentSettingsDto.SelectedAutoConnectTypes = new[]
            {
                AutoConnectType.None
            };
            return;
        }
        
        if (currentSettingsDto.SelectedAutoConnectTypes.Contains(AutoConnectType.Untrusted))
        {
            // Remove drops only the first Untrusted, so a duplicate would survive. Example:
            // [Ethernet, Untrusted] becomes [Ethernet].
            mergedList.Remove(AutoConnectType.Untrusted);
        }

        // The selection is never left empty: [Untrusted] alone becomes [None].
        if (mergedList.Count == 0)
        {
            mergedList.Add(AutoConnectType.None);
        }
        
        currentSettingsDto.SelectedAutoConnectTypes = mergedList.ToArray();
    }
}
