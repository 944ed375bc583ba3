/*
 * Sends feedback, checks per form type whether feedback may be sent, and raises FeedbackSent with
 * a bool.
 */
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Interfaces.HelpDesk;

public interface IHelpDeskManagerClient
{
    Task SendFeedback(FeedbackArgs args);

    Task<bool> CanSendFeedback(FeedbackFormTypes type);

    event EventHandler<bool> FeedbackSent;
}
