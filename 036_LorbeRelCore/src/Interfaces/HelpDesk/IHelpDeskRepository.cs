/*
 * Declares the same three members as IHelpDeskManagerClient.
 */
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Interfaces.HelpDesk;

public interface IHelpDeskRepository
{
    Task SendFeedback(FeedbackArgs args);

    Task<bool> CanSendFeedback(FeedbackFormTypes type);

    public event EventHandler<bool> FeedbackSent;
}
