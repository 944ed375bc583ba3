/*
 * Struct event that names which feedback form type to show, fixed at construction.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.Core.Messages.Feedback;

public struct ShowFeedbackModal(FeedbackFormTypes type) : IBaseEvent
{
    public FeedbackFormTypes Type { get; } = type;
}
