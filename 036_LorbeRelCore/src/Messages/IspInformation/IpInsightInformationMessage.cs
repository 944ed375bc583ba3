/*
 * Reports the outcome of an IP insights lookup: either a failure with no data or a success
 * carrying the IpInsightsInformation.
 */
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Messages.IspInformation
{
    public struct IpInsightInformationMessage
    {
        public IpInsightsInformation InsightsInformation { get; set; }

        public bool IsFailure { get; set; }

        /// <summary>
        /// Each read builds a new instance, with InsightsInformation left at its default.
        /// </summary>
        public static IpInsightInformationMessage Failure => new IpInsightInformationMessage { IsFailure = true };

        public static IpInsightInformationMessage Success(IpInsightsInformation ipInsightsInformation) =>
            new IpInsightInformationMessage { IsFailure = false, InsightsInformation = ipInsightsInformation };
    }
}
