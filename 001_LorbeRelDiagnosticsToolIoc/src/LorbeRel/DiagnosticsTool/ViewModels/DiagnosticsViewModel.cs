using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Liberation.Diagnostics.Core;
using Liberation.HelpDesk.Contracts.Errors;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.DiagnosticsTool.UI;

namespace LorbeRel.DiagnosticsTool.ViewModels;

/// <summary>
/// Asks with the warning dialog, sends the diagnostics archive as a help-desk ticket and shows the
/// ticket number in the report-sent popup. A send the help desk refuses ends without the popup:
/// the strategy has logged it and opened the archive's folder for sending it by hand.
/// </summary>
public class DiagnosticsViewModel(
    IWindowManager windowManager,
    DiagnosticsWarningViewModel warning,
    ReportSentPopupViewModel reportSentPopup,
    SendDiagnosticsStrategy sendDiagnostics,
    DiagnosticsSettings settings) : Screen
{
    public async Task SendDiagnostics()
    {
        if (await windowManager.ShowDialogAsync(warning) != true)
        {
            return;
        }

        settings.IncludeInstalledApps = warning.IncludeInstalledApps;
        try
        {
            reportSentPopup.TicketNumber = await sendDiagnostics.Execute(settings, CancellationToken.None);
        }
        catch (HelpDeskFailedException)
        {
            return;
        }

        await windowManager.ShowDialogAsync(reportSentPopup);
    }
}
