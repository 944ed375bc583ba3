using System;
using Microsoft.Win32;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// Forwards the system's power mode changes (resume, suspend, status change).
/// </summary>
public class SystemEventBus : ISystemEventBus, IDisposable
{
    public SystemEventBus()
    {
        SystemEvents.PowerModeChanged += OnPowerModeChanged;
    }

    public event EventHandler<SystemPowerModes> PowerModeChanged;

    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e) =>
        PowerModeChanged?.Invoke(this, (SystemPowerModes)(int)e.Mode);

    public void Dispose() => SystemEvents.PowerModeChanged -= OnPowerModeChanged;
}
