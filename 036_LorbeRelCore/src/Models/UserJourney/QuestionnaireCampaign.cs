/*
 * Pairs a campaign id with whether the user has filled out that questionnaire; both are fixed at
 * construction.
 */
namespace LorbeRel.Core.Models.UserJourney
{
    public class QuestionnaireCampaign
    {
        public QuestionnaireCampaign(string campaignId, bool filledOutByUser)
        {
            CampaignId = campaignId;
            FilledOutByUser = filledOutByUser;
        }

        public string CampaignId { get; }

        public bool FilledOutByUser { get; }
    }
}
