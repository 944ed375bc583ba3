/*
 * Battery power source states, with Unknown as the default zero value.
 */
namespace ThreatProtectionService.Core.Enums;

public enum BatteryChargingState
{
    Unknown,
    BatteryPower,
    OnlineCharging,
    OfflineCharging
}
