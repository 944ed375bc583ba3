/*
 * Reads and writes the service's persisted settings through an ISettings instance, and separately
 * exposes the bound options snapshot. Cached and the getters take different paths: Cached returns
 * IOptionsMonitor's current ServiceSettings value, while every Get and Set method calls ISettings
 * directly with a string key. Section-shaped settings use their class's SectionName constant as
 * the key, and scalar settings use nameof of the matching ServiceSettings property. The
 * registration code passes in an ISettings scoped to the "service" key.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Service.Contracts.Models;

public interface IServiceSettingsStore
{
    /// <summary>
    /// Returns the options-bound snapshot rather than reading through ISettings.
    /// </summary>
    ServiceSettings Cached { get; }
   
    Task<KillSwitchSettings> GetKillSwitch();
    Task SetKillSwitch(KillSwitchSettings value);
    
    Task<InternetKillSwitchSettings> GetInternetKillSwitch();
    Task SetInternetKillSwitch(InternetKillSwitchSettings value);
    
    Task<SplitTunnelingSettings> GetSplitTunneling();
    Task SetSplitTunneling(SplitTunnelingSettings value);
    
    Task<bool> GetIsLocalNetworkBlockEnabled();
    Task SetIsLocalNetworkBlockEnabled(bool value);
    
    Task<string> GetUpdateChannel();
    Task SetUpdateChannel(string value);

    Task<bool> GetAllowIncomingConnections();
    Task SetAllowIncomingConnections(bool value);
   
    Task<bool> GetIsMeshnetWindowsMultiUserTurnOffEnabled();
    Task SetIsMeshnetWindowsMultiUserTurnOffEnabled(bool value);

    Task<bool> GetIsPostQuantumCryptographyEnabled();
    Task SetIsPostQuantumCryptographyEnabled(bool value);
}

/// <summary>
/// Both dependencies arrive through the primary constructor; the registration supplies a scoped
/// ISettings and lets the container supply the options monitor.
/// </summary>
internal class ServiceSettingsStore(
    ISettings settings,
    IOptionsMonitor<ServiceSettings> options)
    : IServiceSettingsStore
{
    private readonly ISettings _settings = settings;
    private readonly IOptionsMonitor<ServiceSettings> _cached = options;

    /// <summary>
    /// Each access reads CurrentValue again, so callers see a newer bound value if the monitor has
    /// one.
    /// </summary>
    public ServiceSettings Cached => _cached.CurrentValue;

    /// <summary>
    /// The section getters and setters pass the whole section object under its SectionName key.
    /// </summary>
    public Task<KillSwitchSettings> GetKillSwitch() =>
        _settings.Get<KillSwitchSettings>(KillSwitchSettings.SectionName);

    public Task SetKillSwitch(KillSwitchSettings value) =>
        _settings.Write(KillSwitchSettings.SectionName, value);

    public Task<InternetKillSwitchSettings> GetInternetKillSwitch() =>
        _settings.Get<InternetKillSwitchSettings>(InternetKillSwitchSettings.SectionName);

    public Task SetInternetKillSwitch(InternetKillSwitchSettings value) =>
        _settings.Write(InternetKillSwitchSettings.SectionName, value);

    public Task<SplitTunnelingSettings> GetSplitTunneling() =>
        _settings.Get<SplitTunnelingSettings>(SplitTunnelingSettings.SectionName);

    public Task SetSplitTunneling(SplitTunnelingSettings value) =>
        _settings.Write(SplitTunnelingSettings.SectionName, value);

    /// <summary>
    /// The key is the property name, here "IsLocalNetworkBlockEnabled", so renaming the
    /// ServiceSettings property changes the key read and written.
    /// </summary>
    public Task<bool> GetIsLocalNetworkBlockEnabled() =>
        _settings.Get<bool>(nameof(ServiceSettings.IsLocalNetworkBlockEnabled));
    
    public Task SetIsLocalNetworkBlockEnabled(bool value) =>
        _settings.Write(nameof(ServiceSettings.IsLocalNetworkBlockEnabled), value);
    
    /// <summary>
    /// Same nameof keying as the boolean settings, giving the key "UpdateChannel".
    /// </summary>
    public Task<string> GetUpdateChannel() =>
        _settings.Get<string>(nameof(ServiceSettings.UpdateChannel));
    
    public Task SetUpdateChannel(string value) =>    
        _settings.Write(nameof(ServiceSettings.UpdateChannel), value);

    public Task<bool> GetAllowIncomingConnections() =>
        _settings.Get<bool>(nameof(ServiceSettings.AllowIncomingConnections));

    public Task SetAllowIncomingConnections(bool value) =>
        _settings.Write(nameof(ServiceSettings.AllowIncomingConnections), value);

    public Task<bool> GetIsMeshnetWindowsMultiUserTurnOffEnabled() =>
        _settings.Get<bool>(nameof(ServiceSettings.IsMeshnetWindowsMultiUserTurnOffEnabled));
    
    public Task SetIsMeshnetWindowsMultiUserTurnOffEnabled(bool value) =>
        _settings.Write(nameof(ServiceSettings.IsMeshnetWindowsMultiUserTurnOffEnabled), value);

    public Task<bool> GetIsPostQuantumCryptographyEnabled() =>
        _settings.Get<bool>(nameof(ServiceSettings.IsPostQuantumCryptographyEnabled));
    
    public Task SetIsPostQuantumCryptographyEnabled(bool value) =>
        _settings.Write(nameof(ServiceSettings.IsPostQuantumCryptographyEnabled), value);
}
