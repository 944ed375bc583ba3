/*
 * Analytics record of a disconnect's origin and item name, plus an init-only TelioAdapterFailure
 * flag.
 */
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Models.Analytics;

public class DisconnectAnalyticsData
{
    public DisconnectOrigin Origin { get; set; }
    
    public string AnalyticsItemName { get; set; }

    public bool TelioAdapterFailure { get; init; }
}
