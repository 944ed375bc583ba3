/*
 * Event carrying one campaign identifier string, set at construction and read-only after that.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.UserJourney;

public sealed class UserJourneySequenceFulfilled : IEvent
{
    public string CampaignId { get; }

    public UserJourneySequenceFulfilled(string campaignId)
    {
        CampaignId = campaignId;
    }
}
