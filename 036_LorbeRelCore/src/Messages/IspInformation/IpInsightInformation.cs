/*
 * UI event carrying IP insights, built through Success with data or through Failure without it.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Messages.IspInformation;

public sealed class IpInsightInformation : IUiEvent
{
    public IpInsightsInformation InsightsInformation { get; set; }
    public bool IsFailure { get; set; }

    /// <summary>
    /// Failure builds a new instance on every read, leaving InsightsInformation null.
    /// </summary>
    public static IpInsightInformation Failure => new() { IsFailure = true };

    public static IpInsightInformation Success(IpInsightsInformation ipInsightsInformation)
    {
        return new IpInsightInformation { IsFailure = false, InsightsInformation = ipInsightsInformation };
    }
}
