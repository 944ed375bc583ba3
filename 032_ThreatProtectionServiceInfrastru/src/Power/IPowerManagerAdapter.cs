/*
 * Exposes the remaining battery charge percentage and charging state, plus an event raised when
 * the power state changes.
 */
using System;
using ThreatProtectionService.Core.Enums;

namespace ThreatProtectionService.Infrastructure.Power
{
    public interface IPowerManagerAdapter
    {
        event EventHandler? PowerStateChanged;

        int RemainingChargePercent { get; }

        BatteryChargingState BatteryStatus { get; }
    }
}
