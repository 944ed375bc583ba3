/*
 * Keeps the recommended server current and announces it. After startup, and whenever Wi-Fi
 * properties, preferred-location settings or the dedicated server list change, it restarts the
 * best-server fetch. The fetch runs either for the fastest server or for the saved
 * preferred-location query. It then publishes RecommendedServerChanged carrying the resulting best
 * server. GetRecommendedServer only reads the current best server and triggers no new fetch.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers;

public class RecommendedServer
    : IRecommendedServer,
        IAfterStartup,
        IEventHandler<CurrentWifiPropertiesChanged>,
        IEventHandler<PreferredLocationSettingsChanged>,
        IEventHandler<DedicatedServerListUpdated>
{
    private readonly IBestServerProvider _bestServerProvider;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IEventFacade _eventFacade;

    public RecommendedServer(
        IBestServerProvider bestServerProvider,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IEventFacade eventFacade)
    {
        _bestServerProvider = bestServerProvider;
        _preferredLocationSettings = preferredLocationSettings;
        _eventFacade = eventFacade;
    }

    public async Task OnAfterStartup()
    {
        // Startup has no caller token, so this refresh cannot be cancelled.
        await UpdateAndNotifyRecommendedServer(CancellationToken.None);
    }

    public async Task Handle(CurrentWifiPropertiesChanged notification, CancellationToken cancellationToken)
    {
        await UpdateAndNotifyRecommendedServer(cancellationToken);
    }

    public async Task Handle(PreferredLocationSettingsChanged notification, CancellationToken cancellationToken)
    {
        await UpdateAndNotifyRecommendedServer(cancellationToken);
    }

    public async Task Handle(DedicatedServerListUpdated notification, CancellationToken cancellationToken)
    {
        await UpdateAndNotifyRecommendedServer(cancellationToken);
    }

    /// <summary>
    /// May return null. This reflects the last initialized fetch, not a new one.
    /// </summary>
    public async Task<ServerDescription?> GetRecommendedServer()
    {
        return await _bestServerProvider.GetBestServer();
    }

    private async Task UpdateAndNotifyRecommendedServer(CancellationToken cancellationToken)
    {
        // The setting is read on every refresh, so a changed choice takes effect on the next
        // event.
        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            await _bestServerProvider.InitializeBestServerFetch(cancellationToken);
        }
        else
        {
            var preferredLocationQuery = await _preferredLocationSettings.GetPreferredLocationQuery();
            await _bestServerProvider.InitializeBestServerFetch(preferredLocationQuery, cancellationToken);
        }

        // The published server may be null, matching GetBestServer's nullable result.
        var message = new RecommendedServerChanged(await _bestServerProvider.GetBestServer());
        await _eventFacade.PublishAsync(message, cancellationToken);
    }
}
