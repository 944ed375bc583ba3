/*
 * Starts the diagnostics launcher when RunDiagnostics is invoked, writing a user journey log event
 * first.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class DiagnosticsViewModel : Screen
{
    private readonly ILogger<DiagnosticsViewModel> _logger;
    private readonly IDiagnosticsLauncher _diagnostics;

    public DiagnosticsViewModel(IDiagnosticsLauncher diagnostics, ILogger<DiagnosticsViewModel> logger)
    {
        _logger = logger;
        _diagnostics = diagnostics;
    }

    public void RunDiagnostics()
    {
        // Logged before Start, so the click is recorded even if Start throws.
        _logger.LogUserJourneyEvent("RunDiagnosticsClicked");
        _diagnostics.Start();
    }
}
