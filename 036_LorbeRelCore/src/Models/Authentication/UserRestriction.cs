using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Models.Authentication
{
    /// <summary>
    /// Each member's AnalyticsDescription is the code reported for it. None has an empty code, and
    /// the last member combines the two single restrictions.
    /// </summary>
    public enum UserRestriction
    {
        /// <summary>
        /// No restriction exists
        /// </summary>
        [AnalyticsDescription("")]
        None,

        /// <summary>
        /// User has to be authenticated
        /// </summary>
        [AnalyticsDescription("227otj476")]
        NotAuthenticated,

        /// <summary>
        /// User cannot use the app from a restricted country
        /// </summary>
        [AnalyticsDescription("162tix788")]
        FromRestrictedCountry,

        /// <summary>
        /// User has to be authenticated and cannot use the app from a blocked country
        /// </summary>
        [AnalyticsDescription("300fla948")]
        NotAuthenticatedAndFromRestrictedCountry
    }
}
