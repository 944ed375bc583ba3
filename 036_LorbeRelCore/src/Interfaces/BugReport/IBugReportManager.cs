/*
 * Asynchronous operations that send a bug report and open three support-related pages.
 */
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Interfaces.BugReport;

public interface IBugReportManager
{
    Task SendReport(BugReportArgs args);
    Task OpenSupportPage();
    Task OpenPrivacyPolicy();
    Task OpenScreenshotTutorial();
}
