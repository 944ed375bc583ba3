/*
 * Handles the diagnostics button. It publishes a click event, then starts the diagnostics
 * launcher.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;

namespace LorbeRel.Application.ViewModels.Settings;

public class DiagnosticsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IDiagnosticsLauncher _diagnostics;

    public DiagnosticsViewModel(IDiagnosticsLauncher diagnostics, IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        _diagnostics = diagnostics;
    }

    public void RunDiagnostics()
    {
        // The event is fired without waiting for it, so Start runs right after the publish is
        // started.
        _eventFacade.PublishAndForget(new RunDiagnosticsClicked());
        _diagnostics.Start();
    }
}
