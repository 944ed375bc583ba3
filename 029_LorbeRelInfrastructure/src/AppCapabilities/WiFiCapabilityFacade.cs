/*
 * Wraps the Windows wiFiControl app capability. The constructor starts creating the capability
 * object on a thread-pool task, and that one shared task is awaited both by the after-startup
 * hook, which subscribes to its access-change event, and by access checks. Access changes are
 * forwarded as an in-process WiFiCapabilitiesAccessChanged event, so subscribers hear about
 * changes only once OnAfterStartup has run. Each WinRT call is wrapped so that an exception is
 * logged and mapped to a fallback value instead of reaching the caller.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.Communication.InProcess;
using System.Threading.Tasks;
using Windows.Devices.WiFi;
using Windows.Foundation.Metadata;
using Windows.Security.Authorization.AppCapabilityAccess;
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Infrastructure.AppCapabilities;

public class WiFiCapabilityFacade : IWiFiCapabilityFacade, IAfterStartup
{
    private const string WiFiCapabilityName = "wiFiControl";

    private const string WindowsContractNameForAppCapability = "Windows.Foundation.UniversalApiContract";
    private const ushort WindowsContractMajorVersionForAppCapability = 8;

    private readonly IEventFacade _eventFacade;
    private readonly ILogger<WiFiCapabilityFacade> _logger;
    /// <summary>
    /// Shared by OnAfterStartup and CheckAccess. It completes with null when the capability API
    /// contract is missing or creation throws, so a creation error shows up as null rather than as
    /// a faulted task.
    /// </summary>
    private readonly Task<AppCapability?> _wiFiControlCapabilityTask;

    public WiFiCapabilityFacade(IEventFacade eventFacade, ILogger<WiFiCapabilityFacade> logger)
    {
        _eventFacade = eventFacade;
        _logger = logger;

        // In WinUI AppCapability.Create has to be executed on a background thread. See AC-440 for more info.
        _wiFiControlCapabilityTask = Task.Run(CreateWifiControlCapabilityTask);
    }

    /// <summary>
    /// Subscribes only after the creation task finishes; with a null capability, no change events
    /// are ever forwarded from this instance.
    /// </summary>
    public async Task OnAfterStartup()
    {
        AppCapability? wiFiControlCapability = await _wiFiControlCapabilityTask.ConfigureAwait(false);

        if (wiFiControlCapability is not null)
        {
            wiFiControlCapability.AccessChanged += this.AccessChangedEventHandler;
        }
    }

    public async Task<AppCapabilityAccessStatus> CheckAccess()
    {
        var wiFiControlCapability = await _wiFiControlCapabilityTask;
        // The status check itself also runs on the thread pool, after the capability task has
        // completed.
        return await Task.Run(() => CheckAccessTask(wiFiControlCapability)).ConfigureAwait(false);
    }

    public async Task<WiFiAccessStatus> RequestAccessAsync()
    {
        try
        {
            // An error from the WinRT request is logged and turned into DeniedBySystem instead of
            // being thrown to the caller.
            return await WiFiAdapter.RequestAccessAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Unexpected exception while requesting access to wifi control capability, returning WiFiAccessStatus.DeniedBySystem as a default");
            return WiFiAccessStatus.DeniedBySystem;
        }
    }

    private AppCapabilityAccessStatus CheckAccessTask(AppCapability? wiFiControlCapability)
    {
        try
        {
            // There are three outcomes: a missing contract, or a failed contract probe, gives
            // Allowed; a present contract with a null capability gives default, the enum's zero
            // value; otherwise the capability's own CheckAccess result is returned.
            return IsCapabilityApiAvailable()
                ? wiFiControlCapability?.CheckAccess() ?? default
                : AppCapabilityAccessStatus.Allowed;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Unexpected exception while checking wifi control capability, returning AppCapabilityAccessStatus.DeniedBySystem as a default");
            return AppCapabilityAccessStatus.DeniedBySystem;
        }
    }

    private AppCapability? CreateWifiControlCapabilityTask()
    {
        // Without version 8 of the universal API contract, AppCapability is never touched and the
        // task yields null.
        if (!IsCapabilityApiAvailable())
        {
            return null;
        }

        try
        {
            return AppCapability.Create(WiFiCapabilityName);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unexpected exception while initializing WifiCapabilityFacade");
            return null;
        }
    }

    private bool IsCapabilityApiAvailable()
    {
        try
        {
            // Any exception in this probe counts as not available, which makes capability creation
            // skip and CheckAccess report Allowed.
            return ApiInformation.IsApiContractPresent(
                WindowsContractNameForAppCapability,
                WindowsContractMajorVersionForAppCapability);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Unexpected exception while checking if contract {Contract} - version {Version} exists. Returning false as a default",
                WindowsContractNameForAppCapability,
                WindowsContractMajorVersionForAppCapability);
            return false;
        }
    }

    // This is an event and we have to live with its signature
    // ReSharper disable once UnusedParameter.Local
    private void AccessChangedEventHandler(AppCapability appCapability, AppCapabilityAccessChangedEventArgs args)
    {
        // Both handler arguments are ignored, so the published event carries no status; listeners
        // have to call CheckAccess to learn the new value.
        _eventFacade.PublishAndForget(new WiFiCapabilitiesAccessChanged());
    }
}
