/*
 * Like the help desk client, but sends BugReportArgs through SendBugReport instead of sending
 * feedback.
 */
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Interfaces.HelpDesk;

public interface IHelpDeskService
{
    event EventHandler<bool> FeedbackSent;

    Task SendBugReport(BugReportArgs args);

    Task<bool> CanSendFeedback(FeedbackFormTypes type);
}
