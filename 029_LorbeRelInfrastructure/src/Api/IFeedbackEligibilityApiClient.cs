using System.Threading.Tasks;
using LorbeRel.Core.Models.UserJourney;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// Whether the feedback service wants this user to fill out a questionnaire campaign.
/// </summary>
public interface IFeedbackEligibilityApiClient
{
    /// <summary>
    /// Null when no answer was had; callers treat that as not eligible.
    /// </summary>
    Task<FeedbackEligibility?> GetFeedbackEligibility(string campaignId);
}
