/*
 * Charging state plus a percentage that may be absent. Unknown sets both to unknown.
 */
using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Core.Models.Power;

public readonly record struct BatteryState(BatteryChargingState ChargingState, int? Percentage)
{
    public static BatteryState Unknown { get; } = new(BatteryChargingState.Unknown, null);
}
