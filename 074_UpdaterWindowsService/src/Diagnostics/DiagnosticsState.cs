/*
 * Tracks whether diagnostics are enabled and applies consent changes to App Center, updating its
 * own flag only after the SDK call completes, so a failed call leaves the flag unchanged.
 */
using System;
using Microsoft.AppCenter;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace UpdaterWindowsService.Diagnostics
{
    public class DiagnosticsState : IDiagnosticsState
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public bool DiagnosticsEnabled { get; private set; }

        public async void UpdateDiagnosticsConsent(bool isEnabled)
        {
            try
            {
                // A repeat request for the current value does nothing; DiagnosticsEnabled starts
                // false, so an initial false is skipped.
                if (DiagnosticsEnabled == isEnabled)
                {
                    return;
                }

                _logger.Info("Changing diagnostics value to {value}", isEnabled);
                await AppCenter.SetEnabledAsync(isEnabled);
                DiagnosticsEnabled = isEnabled;
            }
            catch (Exception e)
            {
                _logger.Error("Failed to update diagnostics consent value", e);
            }
        }
    }
}
