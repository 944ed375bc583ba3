/*
 * Starts auto-connecting to the set target, with retry and pause flags that both default to false,
 * and exposes stopping, a running check, the pause state and ReconnectDuration.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnector
{
    Task AutoConnectToSetTarget(bool retry = false, bool pause = false);

    void StopAutoConnecting();

    bool IsAutoConnectPeriodicTaskRunning();

    bool AutoConnectingPaused { get; }

    TimeSpan ReconnectDuration { get; }
}
