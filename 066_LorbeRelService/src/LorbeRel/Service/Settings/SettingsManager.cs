using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Settings.Storage;

namespace LorbeRel.Service.Settings;

/// <summary>
/// The service's settings, loaded once from the storage; every setter changes the loaded copy and
/// saves it whole.
/// </summary>
public class SettingsManager : ISettingsManager
{
    private readonly ISettingsStorage _storage;
    private readonly object _lock = new();
    private readonly ServiceSettings _settings;

    public SettingsManager(ISettingsStorage storage)
    {
        _storage = storage;
        _settings = storage.Load();
    }

    public event EventHandler AllowIncomingConnectionChanged;

    /// <summary>
    /// The signed-in user the client last reported; held for this run only.
    /// </summary>
    public int UserId { get; set; }

    public KillSwitchSettings GetKillSwitchSettings() => _settings.KillSwitch;

    public void SetKillSwitchSettings(KillSwitchSettings settings) => Change(s => s.KillSwitch = settings);

    public InternetKillSwitchSettings GetInternetKillSwitchSettings() => _settings.InternetKillSwitch;

    public void SetInternetKillSwitchSettings(InternetKillSwitchSettings settings) => Change(s => s.InternetKillSwitch = settings);

    public void SetLocalNetworkBlockSettings(bool enable) => Change(s => s.IsLocalNetworkBlockEnabled = enable);

    public bool GetLocalNetworkBlockSettings() => _settings.IsLocalNetworkBlockEnabled;

    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes()
    {
        lock (_lock)
        {
            return _settings.PeriodicTasksTimes.ToDictionary(time => time.Key, time => time.Timestamp);
        }
    }

    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times)
    {
        Change(s => s.PeriodicTasksTimes = times
            .Select(time => new PeriodicTasksTime { Key = time.Key, Timestamp = time.Value })
            .ToArray());
    }

    public void SetCanSendAnonymousData(bool canSendAnonymousData) => Change(s => s.CanSendAnonymousData = canSendAnonymousData);

    public bool GetCanSendAnonymousData() => _settings.CanSendAnonymousData;

    public SplitTunnelingSettings GetSplitTunnelingSettings() => _settings.SplitTunneling;

    public void SetSplitTunnelingSettings(SplitTunnelingSettings settings) => Change(s => s.SplitTunneling = settings);

    public void SetUpdateChannel(string updateChannel) => Change(s => s.UpdateChannel = updateChannel);

    public string GetUpdateChannel() => _settings.UpdateChannel;

    public void SetDeviceId(string updateChannel) => Change(s => s.DeviceId = updateChannel);

    public string GetDeviceId() => _settings.DeviceId;

    public void SetAllowIncomingConnection(bool allowIncomingConnection)
    {
        var changed = allowIncomingConnection != _settings.AllowIncomingConnections;
        Change(s => s.AllowIncomingConnections = allowIncomingConnection);
        if (changed)
        {
            AllowIncomingConnectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool GetAllowIncomingConnection() => _settings.AllowIncomingConnections;

    public void SetMeshnetWindowsMultiUserTurnOffEnabled(bool isMeshnetWindowsMultiUserTurnOffEnabled)
        => Change(s => s.IsMeshnetWindowsMultiUserTurnOffEnabled = isMeshnetWindowsMultiUserTurnOffEnabled);

    public bool IsMeshnetWindowsMultiUserTurnOffEnabled() => _settings.IsMeshnetWindowsMultiUserTurnOffEnabled;

    public void SetPostQuantumCryptographyEnabled(bool isPostQuantumCryptographyEnabled)
        => Change(s => s.IsPostQuantumCryptographyEnabled = isPostQuantumCryptographyEnabled);

    public bool IsPostQuantumCryptographyEnabled() => _settings.IsPostQuantumCryptographyEnabled;

    private void Change(Action<ServiceSettings> change)
    {
        lock (_lock)
        {
            change(_settings);
            _storage.Save(_settings);
        }
    }
}
