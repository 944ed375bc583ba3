using System.Threading.Tasks;
using LorbeRel.Core.Models.UserJourney;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// Stand-in: no part holds the feedback service's eligibility endpoint (nor its address), so no
/// request is made and every campaign reads as not eligible (null), which is what callers do with
/// a failed request.
/// </summary>
public class FeedbackEligibilityApiClient(ILogger<FeedbackEligibilityApiClient> logger) : IFeedbackEligibilityApiClient
{
    public Task<FeedbackEligibility?> GetFeedbackEligibility(string campaignId)
    {
        logger.LogInformation("Feedback eligibility for campaign {CampaignId}: no endpoint known, not eligible", campaignId);
        return Task.FromResult<FeedbackEligibility?>(null);
    }
}
