/*
 * Tries to subscribe to power change events, reporting success as a bool, and raises
 * PowerModeChanged with a SystemPowerModes value.
 */
using System;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Core.Interfaces.Events;

public interface IPowerBroadcastEventSubscriber
{
    bool TrySubscribeToPowerChangeEvents();

    void Unsubscribe();

    event EventHandler<SystemPowerModes> PowerModeChanged;
}
