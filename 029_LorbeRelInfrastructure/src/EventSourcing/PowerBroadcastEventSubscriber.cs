using System;
using Microsoft.Win32;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Infrastructure.EventSourcing;

/// <summary>
/// Listens to the system's power broadcasts (suspend, resume, status change) once subscribed.
/// Subscribing fails off Windows, where no power broadcasts arrive.
/// </summary>
public class PowerBroadcastEventSubscriber : IPowerBroadcastEventSubscriber
{
    private bool _subscribed;

    public event EventHandler<SystemPowerModes> PowerModeChanged;

    public bool TrySubscribeToPowerChangeEvents()
    {
        if (_subscribed)
        {
            return true;
        }

        if (!OperatingSystem.IsWindows())
        {
            return false;
        }

        try
        {
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            _subscribed = true;
        }
        catch (Exception)
        {
            _subscribed = false;
        }

        return _subscribed;
    }

    public void Unsubscribe()
    {
        if (!_subscribed)
        {
            return;
        }

        SystemEvents.PowerModeChanged -= OnPowerModeChanged;
        _subscribed = false;
    }

    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e) =>
        PowerModeChanged?.Invoke(this, (SystemPowerModes)(int)e.Mode);
}
