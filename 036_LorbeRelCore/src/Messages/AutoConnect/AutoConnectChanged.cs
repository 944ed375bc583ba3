/*
 * Record event carrying three auto-connect flags: network auto-connectable, Wi-Fi trusted and
 * worker active.
 */
namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

public record AutoConnectChanged(
    bool IsNetworkAutoConnectable,
    bool IsWifiTrusted,
    bool IsAutoConnectWorkerActive) : IBaseEvent;
