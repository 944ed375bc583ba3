/*
 * Asks for the feedback modal to be shown, carrying the feedback form type it should use.
 */
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Messages.Feedback
{
    public struct ShowFeedbackModalMessage
    {
        public ShowFeedbackModalMessage(FeedbackFormTypes type)
        {
            Type = type;
        }

        public FeedbackFormTypes Type { get; }
    }
}
