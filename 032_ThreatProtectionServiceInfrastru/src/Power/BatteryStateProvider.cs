/*
 * Tracks the battery's charging state and remaining percentage through a power manager adapter,
 * and raises BatteryStateChanged when that state changes. Read failures are logged and become
 * Unknown or a null percentage rather than exceptions. The constructor takes a first reading as
 * the baseline before it subscribes to the adapter's power events. Each event then re-reads the
 * state under a lock and raises the event only when the reading differs from the last one. Dispose
 * unsubscribes.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Interfaces.Power;
using ThreatProtectionService.Core.Models.Power;

namespace ThreatProtectionService.Infrastructure.Power;

public sealed class BatteryStateProvider : IBatteryStateProvider, IDisposable
{
    private readonly IPowerManagerAdapter _powerManager;
    private readonly ILogger<BatteryStateProvider> _logger;

    private readonly object _lock = new();
    /// <summary>
    /// Baseline for change detection: set by the constructor, then read and replaced only under
    /// _lock in OnPowerStateChanged.
    /// </summary>
    private BatteryState _lastState;

    public BatteryStateProvider(IPowerManagerAdapter powerManager, ILogger<BatteryStateProvider> logger)
    {
        _powerManager = powerManager;
        _logger = logger;
        _lastState = GetBatteryState();

        _powerManager.PowerStateChanged += OnPowerStateChanged;
    }

    public event EventHandler<BatteryState>? BatteryStateChanged;

    public BatteryState GetBatteryState()
    {
        BatteryChargingState chargingState;
        try
        {
            chargingState = _powerManager.BatteryStatus;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to read battery status");
            return BatteryState.Unknown;
        }

        // For any other charging state the percentage is not read and stays null.
        if (!IsBatteryReported(chargingState))
        {
            return new BatteryState(chargingState, PercentageRemaining: null);
        }

        return new BatteryState(chargingState, ReadPercentage());
    }

    private int? ReadPercentage()
    {
        try
        {
            var percentage = _powerManager.RemainingChargePercent;
            // An out-of-range reading, for example 255, is reported as null, just like a failed
            // read.
            return percentage is >= 0 and <= 100 ? percentage : null;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Failed to read battery percentage");
            return null;
        }
    }

    /// <summary>
    /// Only these states carry a meaningful battery percentage.
    /// </summary>
    private static bool IsBatteryReported(BatteryChargingState chargingState)
    {
        return chargingState is BatteryChargingState.BatteryPower
            or BatteryChargingState.OnlineCharging
            or BatteryChargingState.OfflineCharging;
    }

    private void OnPowerStateChanged(object? sender, EventArgs e)
    {
        try
        {
            BatteryState currentState;
            lock (_lock)
            {
                currentState = GetBatteryState();
                // Equal readings return early, so power events that change nothing visible raise
                // no event.
                if (currentState == _lastState)
                {
                    return;
                }
                _lastState = currentState;
            }

            // Logging and raising run outside the lock; an exception from a subscriber is caught
            // below and logged, not rethrown to the adapter.
            _logger.LogInformation("Battery state changed: {BatteryState}", currentState);
            BatteryStateChanged?.Invoke(this, currentState);
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to handle battery state change");
        }
    }

    public void Dispose()
    {
        _powerManager.PowerStateChanged -= OnPowerStateChanged;
    }
}
