/*
 * Event wrapping the questionnaire array given at construction. The property returns that same
 * array reference, so changes to its elements are visible to every holder.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.UserJourney;

namespace LorbeRel.Core.Messages.UserJourney;

public sealed class FlowResolutionRequest : IEvent
{
    public FlowResolutionRequest(Questionnaire[] questionnaires)
    {
        Questionnaires = questionnaires;
    }

    public Questionnaire[] Questionnaires { get; }
}
