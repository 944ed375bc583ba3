/*
 * Declares asynchronous feedback submission plus a boolean check keyed by feedback form type.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.ServiceProxy.HelpDesk;

public interface IHelpDeskGrpc
{
    Task SendFeedback(FeedbackArgs args);
    Task<bool> CanSendFeedback(FeedbackFormTypes type);
}
