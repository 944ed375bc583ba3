/*
 * Defines synchronous get/set pairs for stored service settings, such as kill-switch,
 * split-tunneling, local-network blocking, anonymous data, update channel, device id and incoming
 * connections.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.Settings;

public interface ISettingsManager
{
    KillSwitchSettings GetKillSwitchSettings();
    void SetKillSwitchSettings(KillSwitchSettings settings);
    InternetKillSwitchSettings GetInternetKillSwitchSettings();
    void SetInternetKillSwitchSettings(InternetKillSwitchSettings settings);
    void SetLocalNetworkBlockSettings(bool enable);
    bool GetLocalNetworkBlockSettings();
    /// <summary>
    /// Maps each periodic task's Guid to a DateTime, and the setter replaces the whole dictionary,
    /// not single entries.
    /// </summary>
    IDictionary<Guid, DateTime> GetPeriodicTasksTimes();
    void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times);

    void SetCanSendAnonymousData(bool canSendAnonymousData);
    bool GetCanSendAnonymousData();

    SplitTunnelingSettings GetSplitTunnelingSettings();
    void SetSplitTunnelingSettings(SplitTunnelingSettings settings);

    void SetUpdateChannel(string updateChannel);
    string GetUpdateChannel();
    void SetDeviceId(string updateChannel);
    string GetDeviceId();
    void SetAllowIncomingConnection(bool allowIncomingConnection);
    bool GetAllowIncomingConnection();

    /// <summary>
    /// This is the contract's only event, so the other settings can only be read through their
    /// getters.
    /// </summary>
    event EventHandler AllowIncomingConnectionChanged;
}
