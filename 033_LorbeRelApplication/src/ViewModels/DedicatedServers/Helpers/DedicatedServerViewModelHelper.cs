/*
 * Works out which dedicated-server banner the UI should show by checking, in order, the feature
 * flag, subscription availability and the current user's servers, and logs each decision at debug
 * level.
 */
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace LorbeRel.Application.ViewModels.DedicatedServers.Helpers;

public class DedicatedServerViewModelHelper : IDedicatedServerViewModelHelper
{
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger<DedicatedServerViewModelHelper> _logger;

    public DedicatedServerViewModelHelper(
        IUserDedicatedServerFacade userDedicatedServerFacade,
        ICurrentUser currentUser,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILogger<DedicatedServerViewModelHelper> logger)
    {
        _userDedicatedServerFacade = userDedicatedServerFacade;
        _currentUser = currentUser;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public DedicatedServerBannerState GetBannerState()
    {
        _logger.LogDebug("Getting DedicatedServer banner state");

        // The feature flag is checked first, so when it is off the banner is Hidden whatever the
        // subscription or server state.
        if (!_featureConfig.CurrentValue.AreDedicatedServersEnabled)
        {
            _logger.LogDebug("Dedicated servers are disabled via FC. DedicatedServer banner state is Hidden.");
            return DedicatedServerBannerState.Hidden;
        }
        else if (!_userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable())
        {
            _logger.LogDebug("Dedicated server service is unavailable. DedicatedServer banner state is ShowUpsell.");
            return DedicatedServerBannerState.ShowUpsell;
        }
        else
        {
            var userServers = _currentUser.DedicatedServers;
            // An empty list or any server with status Moved means setup is unfinished; for
            // example, with the feature on, the subscription available and zero servers, the
            // result is ShowSetup.
            if (userServers.Any(x => x.Status == ServerStatus.Moved) || userServers.Count == 0)
            {
                _logger.LogDebug("Dedicated server is not fully setup. DedicatedServer banner state is ShowSetup.");
                return DedicatedServerBannerState.ShowSetup;
            }
        }

        // Reached only when the feature is on, the subscription is available and there is at least
        // one server, none of them Moved, so nothing is left to prompt for.
        _logger.LogDebug("Everything is setup. DedicatedServer banner state is Hidden.");
        return DedicatedServerBannerState.Hidden;
    }
}
