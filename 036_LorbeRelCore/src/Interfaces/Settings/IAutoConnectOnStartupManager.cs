/*
 * Manages quick connect on startup. ToggleQuickConnect returns a bool,
 * AreAllAutoConnectTypesSelected is async, and AutoConnectSettingsChanged signals setting changes.
 */
using System;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IAutoConnectOnStartupManager
    {
        bool ToggleQuickConnect(bool value);
        Task<bool> AreAllAutoConnectTypesSelected();
        event EventHandler AutoConnectSettingsChanged;
        bool QuickConnectEnabledOnStartup();
    }
}
