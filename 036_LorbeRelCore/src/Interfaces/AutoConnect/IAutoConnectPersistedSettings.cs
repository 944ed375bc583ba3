/*
 * Stores and reads the selected AutoConnectType array; setting it requires a reason string, and
 * AutoConnectSettingsChanged lets listeners react when the settings change.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectPersistedSettings
{
    Task SetSelectedAutoConnectTypes(AutoConnectType[] autoConnectTypes, string reason);

    Task<AutoConnectType[]> GetSelectedAutoConnectTypes();

    event EventHandler AutoConnectSettingsChanged;
}
