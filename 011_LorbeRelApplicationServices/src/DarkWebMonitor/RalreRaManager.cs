/*
 * Opens a browser at one of two remotely configured URLs: the login page when the product is
 * reported installed, and a new-install page otherwise. The install check is read through the
 * registry facade.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Services.DarkWebMonitor;

public class RalreRaManager : IRalreRaManager
{
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IRegistryFacade _windowsRegistryFacade;

    public RalreRaManager(IEventFacade eventFacade,
        IRemoteConfigSettingsManager settingsManager,
        IBrowser browser,
        IRegistryFacade registryFacade)
    {
        _browser = browser;
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _windowsRegistryFacade = registryFacade;
    }

    /// <summary>
    /// The install state comes from the caller rather than from IsRalreRaInstalled, and the
    /// settings manager is asked for the URL on every call.
    /// </summary>
    public async Task OpenRalreRaUrl(bool isRalreRaInstalled)
    {
        var ralreRaUrl = isRalreRaInstalled
            ? await _settingsManager.GetRalreRaLoginUrl()
            : await _settingsManager.GetNewRalreRaUrl();

        await _browser.Open(ralreRaUrl);
    }

    /// <summary>
    /// Delegates directly to the registry facade, so the result reflects the registry at the time
    /// of the call.
    /// </summary>
    public bool IsRalreRaInstalled()
    {
        return _windowsRegistryFacade.IsRalreRaInstalled();
    }
}
