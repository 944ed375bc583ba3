/*
 * Starts the diagnostics launcher on request, after publishing an advanced-settings change event
 * that names the run-diagnostics action.
 */
using System.ComponentModel;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Settings;

public class DiagnosticsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IDiagnosticsLauncher _diagnostics;

    public DiagnosticsViewModel(IDiagnosticsLauncher diagnostics, IEventFacade eventFacade)
    {
        _diagnostics = diagnostics;
        _eventFacade = eventFacade;
    }

    public void RunDiagnostics()
    {
        // The publish task is handed to SafeIgnore rather than awaited, so the launch below starts
        // without waiting for it.
        _eventFacade.Publish(new AdvancedBaseSettingsChanged(AnalyticsConsts.AdvancedSettings.GetName(AnalyticsConsts.AdvancedSettings.RunDiagnostics), string.Empty)).SafeIgnore();

        // Only Win32Exception is swallowed, so the view shows no error for it; any other exception
        // from Start still propagates.
        try
        {
            _diagnostics.Start();
        }
        catch (Win32Exception)
        {
            //user pressed no on UAC window 
        }
    }
}
