/*
 * Keeps a history of VPN connections and publishes a display list built from it plus popular
 * countries. At startup the saved history is loaded into a bounded queue, and each Connected UI
 * state adds one entry and saves the whole queue back to settings. Every read or change of the
 * queue happens under one AsyncLock, and the lock is taken by startup, connection events, mesh
 * peer updates and GetRecents. Each stored entry is resolved against the server store, the server
 * picker or exit nodes into a named Recent. Entries whose server cannot be found are left out, and
 * every rebuild is announced with RecentsUpdated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Core.Messages.UiStates;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using RecentType = LorbeRel.Core.Models.RecentsServers.RecentType;

namespace LorbeRel.Application.Core.Services.RecentsServers;

public class RecentsManager : IRecentsManager, IBeforeStartup, IAppEvent, IEventHandler<UiConnectionStateChanged>
{
    private readonly IExitNodesServers _exitNodesServers;
    private readonly IMapper _mapper;
    private readonly IEventFacade _eventFacade;
    private readonly IPopularCountriesRepository _popularCountriesRepository;
    private readonly IServerPicker _servers;
    private readonly ServerStore _serverStore;
    private readonly IAppSettingsManager _settings;
    private readonly AsyncLock _lock;
    /// <summary>
    /// This in-memory history is created with capacity argument 10. It is read and changed only
    /// while _lock is held.
    /// </summary>
    private readonly CyclicQueue<StoredRecent> _cachedRecents = new(10);

    /// <summary>
    /// meshnetService is not stored in a field; it is used only to subscribe to MeshPeersUpdated
    /// below.
    /// </summary>
    public RecentsManager(IExitNodesServers exitNodesServers, IMapper mapper, IEventFacade eventFacade, IMeshnetService meshnetService,
        IPopularCountriesRepository popularCountriesRepository, IServerPicker servers, 
        ServerStore serverStore, IAppSettingsManager settings)
    {
        _exitNodesServers = exitNodesServers;
        _mapper = mapper;
        _eventFacade = eventFacade;
        _popularCountriesRepository = popularCountriesRepository;
        _servers = servers;
        _serverStore = serverStore;
        _settings = settings;
        _lock = new AsyncLock();
        // This handler takes the lock, so it never reads the queue while Handle or
        // OnBeforeStartup is changing it.
        meshnetService.ServiceEvents.MeshPeersUpdated += async (s, e) =>
        {
            using var _ = await _lock.LockAsync();
            // Rebuilding maps exit-node entries again through _exitNodesServers, so their names
            // reflect the current exit-node list.
            await NotifyOfRecentsUpdate();
        };
    }
    
    /// <summary>
    /// Each call appends the stored entries to whatever the queue already holds, then publishes the
    /// resulting list.
    /// </summary>
    public async Task OnBeforeStartup()
    {
        using var _ = await _lock.LockAsync();

        var settings = _settings.Get();
        var stored = settings.RecentServers;
        _cachedRecents.AddRange(stored);
        await NotifyOfRecentsUpdate();
    }

    public async Task Handle(UiConnectionStateChanged notification, CancellationToken token)
    {
        using var _ = await _lock.LockAsync();
        
        // Only the Connected state records a recent. Other states leave both the queue and the
        // settings untouched.
        if (notification.State.State != VpnState.Connected)
        {
            return;
        }
        
        var recent = ConvertConnectionStateToStoredRecent(notification.State);
        // Connecting to the same destination twice adds two entries, because nothing here removes
        // duplicates.
        _cachedRecents.Add(recent);
        await NotifyOfRecentsUpdate();

        // The whole queue is persisted each time, so the saved list always matches the in-memory
        // history.
        _settings.Save(s => s.RecentServers = _cachedRecents.ToArray());
        // Each Save is a separate call. Any connection also marks the snooze resume preference
        // valid and clears the connect-after-snooze flag.
        _settings.Save(settings =>
        {
            settings.WasSnoozeResumePreferenceValid = true;
        });
        _settings.Save(settings =>
        {
            settings.ConnectAfterSnoozeFlag = false;
        });
    }

    /// <summary>
    /// Callers that already hold _lock, such as NotifyOfRecentsUpdate, call GetRecentsLogic
    /// directly instead of this method.
    /// </summary>
    public async Task<Recent[]> GetRecents()
    {
        using var _ = await _lock.LockAsync();
        return await GetRecentsLogic();
    }

    private async Task<Recent[]> GetRecentsLogic()
    {
        // The queue's order is reversed, and popular countries are appended after all stored
        // entries.
        var recentStoredRecents = _cachedRecents.Reverse().ToList();
        foreach (string popularCountry in await _popularCountriesRepository.GetPopularCountries())
        {
            var popularCountryRecent = await MapPopularCountryToStoredRecent(popularCountry);

            // A popular country is added only when no equal StoredRecent is already present. The
            // comparison is against the exact value built in MapPopularCountryToStoredRecent:
            // Country type, Undefined group, and no city or server.
            if (!recentStoredRecents.Contains(popularCountryRecent))
            {
                recentStoredRecents.Add(popularCountryRecent);
            }
        }
        
        var recentConnectParameters = new List<Recent>(recentStoredRecents.Count);
        foreach (var recent in recentStoredRecents)
        {
            var mapped = await MapStoredRecentToRecent(recent);

            // A server-based entry whose server no longer resolves maps to null and is dropped, so
            // the result can be shorter than the history.
            if (mapped is not null)
            {
                recentConnectParameters.Add(mapped);
            }
        }

        return recentConnectParameters.ToArray();
    }

    private StoredRecent ConvertConnectionStateToStoredRecent(UiConnectionState state)
    {
        // When ConnectionParameters is null, the mapper receives null, the group becomes
        // Undefined, and every id is null.
        var type = _mapper.Map<RecentType>(state.ConnectionParameters?.ConnectionType);
        var group = state.ConnectionParameters?.Query.ServerGroup == null
            ? ServerGroup.Undefined
            : (ServerGroup)state.ConnectionParameters.Query.ServerGroup;
        var countryId = state.ConnectionParameters?.Query.CountryId;
        var cityId = state.ConnectionParameters?.Query.CityId;
        var serverId = state.ConnectionParameters?.DirectServerToConnect?.ServerConnectRelatedInfo.Id;

        return new StoredRecent(type, group, countryId, cityId, serverId);
    }

    private async Task NotifyOfRecentsUpdate()
    {
        var recents = await GetRecentsLogic();
        _eventFacade.Publish(new RecentsUpdated(recents));
    }
    
    private async Task<Recent?> MapStoredRecentToRecent(StoredRecent recent)
    {
        var countries = await _serverStore.GetCountriesForCategoryByServerGroup(recent.Group);
        var country = countries.FirstOrDefault(c => c.CountryID == recent.CountryId);
        // A missing CountryId is passed as -1. The city lookup can return null, which is why the
        // next line uses ?.
        var cities = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(recent.Group, recent.CountryId ?? -1);
        var city = cities?.FirstOrDefault(c => c.CityId == recent.CityId);
        var server = recent.ServerId != null ? await GetServerDescription(recent.Type, recent.ServerId.Value) : null;
        // A recent that names a server is kept only if that server still resolves. Otherwise the
        // whole entry is skipped rather than shown without a server.
        if (recent.ServerId != null && server == null)
        {
            return null;
        }
        
        var (name, countryCode) = GetRecentNameAndCountryCode(recent, country, city, server);

        return new Recent
        {
            Name = name,
            CountryCode = countryCode,
            Type = recent.Type,
            UiConnectParameters = new UiConnectParameters
            {
                Query = new VpnServerQuery(null, recent.Group, recent.CountryId, recent.CityId, null),
                DirectServerToConnect = server,
                ConnectionType = _mapper.Map<ConnectionType>(recent.Type),
            }
        };
    }

    private async Task<ServerDescription?> GetServerDescription(RecentType type, int serverId)
    {
        // Server and StaticIpServer both look the id up through the picker, and ExitNode searches
        // the current exit-node list. Any other type yields null, which drops the recent when a
        // ServerId is set.
        return type switch
        {
            RecentType.Server => await _servers.GetServerById(serverId),
            RecentType.StaticIpServer => await _servers.GetServerById(serverId),
            RecentType.ExitNode => (await _exitNodesServers.Servers()).FirstOrDefault(s => s.ServerConnectRelatedInfo.Id == serverId),
            _ => null
        };
    }

    private (string? name, string? countryCode) GetRecentNameAndCountryCode(StoredRecent recent, CountryList? country, CityList? city, ServerDescription? server)
    {
        // Interpolating null gives an empty string. A City recent for France with city Paris shows
        // "France (Paris)", and with no matching city it shows "France ()".
        return recent.Type switch
        {
            RecentType.Country => (country?.CountryName, country?.CountryCode),
            RecentType.City => ($"{country?.CountryName} ({city?.CityName})", country?.CountryCode),
            RecentType.Server => (server?.ServerConnectRelatedInfo.Name, server?.MetaData.CountryCode),
            RecentType.StaticIpServer => ($"{recent.Group.GetTranslation()} ({server?.ServerConnectRelatedInfo.Name})", server?.MetaData.CountryCode),
            RecentType.ExitNode => (server?.ServerConnectRelatedInfo.Name, null),
            RecentType.BestServerForGroup => (recent.Group.GetTranslation(), null),
            RecentType.BestServerForCategoryAndCountry => ($"{recent.Group.GetTranslation()} ({country?.CountryName})", country?.CountryCode),
            RecentType.BestServerForCategoryAndCity => ($"{recent.Group.GetTranslation()} ({city?.CityName})", country?.CountryCode),
            RecentType.Quick => (TranslationKeys.QuickConnectToTheVpn.GetValue(), null),
            _ => (null, null)
        };
    }
    
    private async Task<StoredRecent> MapPopularCountryToStoredRecent(string country)
    {
        // This id lookup runs for every popular country each time the list is rebuilt.
        var countryId = await _servers.GetCountryIDByName(country);
        var recent = new StoredRecent(RecentType.Country, ServerGroup.Undefined, countryId, null, null);
        
        return recent;
    }
}
