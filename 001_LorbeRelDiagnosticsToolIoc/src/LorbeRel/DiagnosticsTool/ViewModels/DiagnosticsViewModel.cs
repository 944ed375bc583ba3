using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Liberation.Diagnostics.Core;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.UI;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Asks with the warning dialog, sends the diagnostics archive as a help-desk ticket and shows the
/// ticket number in the report-sent popup.
/// </summary>
public class DiagnosticsViewModel(
    IWindowManager windowManager,
    DiagnosticsWarningViewModel warning,
    ReportSentPopupViewModel reportSentPopup,
    SendDiagnosticsStrategy sendDiagnostics) : Screen
{
    public async Task SendDiagnostics()
    {
        if (await windowManager.ShowDialogAsync(warning) != true)
        {
            return;
        }

        var settings = new DiagnosticsSettings { IncludeInstalledApps = warning.IncludeInstalledApps };
        reportSentPopup.TicketNumber = await sendDiagnostics.Execute(settings, CancellationToken.None);
        await windowManager.ShowDialogAsync(reportSentPopup);
    }
}
