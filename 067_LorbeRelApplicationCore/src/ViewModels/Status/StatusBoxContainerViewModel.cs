/*
 * Chooses which box the VPN states model shows from the user's subscription state. This runs on
 * activation with the current user and on each OnUserChanged call. A not-yet-activated
 * subscription gets the never-subscribed box and an inactive one gets the inactive box. Any other
 * user gets whatever box the VPN states model reports. Both subscription-problem cases also stop
 * auto-connecting when untrusted-Wi-Fi or Wi-Fi-adapter auto-connect is selected.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Users;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Status;

public class StatusBoxContainerViewModel : Conductor<Screen>.Collection.OneActive, IOnUserChange, IAppEvent
{
    private readonly InactiveStatusViewModel _inactiveStatusViewModel;
    private readonly NeverSubscribedStatusViewModel _neverSubscribedStatusViewModel;
    private readonly VpnStatesStatusViewModel _vpnStatesStatusViewModel;
    private readonly CurrentUser _currentUser;
    private readonly IAutoConnector _autoConnector;
    private readonly IAutoConnectPersistedSettings _autoConnectPersistedSettings;

    public StatusBoxContainerViewModel(InactiveStatusViewModel inactiveStatusViewModel,
        NeverSubscribedStatusViewModel neverSubscribedStatusViewModel,
        VpnStatesStatusViewModel vpnStatesStatusViewModel,
        CurrentUser currentUser,
        IAutoConnector autoConnector,
        IAutoConnectPersistedSettings autoConnectPersistedSettings)
    {
        _inactiveStatusViewModel = inactiveStatusViewModel;
        _neverSubscribedStatusViewModel = neverSubscribedStatusViewModel;
        _vpnStatesStatusViewModel = vpnStatesStatusViewModel;
        _currentUser = currentUser;
        _autoConnector = autoConnector;
        _autoConnectPersistedSettings = autoConnectPersistedSettings;

        // This conductor always shows the VPN states model; the chosen status box is set as that
        // model's active item, not here.
        ActiveItem = _vpnStatesStatusViewModel;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The status box is resolved before base activation runs.
        await OnUserChanged(_currentUser.User(), cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task OnUserChanged(User user, CancellationToken token)
    {
        // The token is not passed on, so determining and switching the box cannot be cancelled
        // through it.
        var statusBox = await DetermineStatusBox(user);
        
        await _vpnStatesStatusViewModel.SetActiveItemAsync(statusBox);

    }

    private async Task<ITooltippable> DetermineStatusBox(User user)
    {
        // The not-yet-activated check runs first, so such users get the never-subscribed box
        // rather than the inactive one.
        if (user.IsNotYetActivatedVpnSubscription())
        {
            await StopAutoconnectingTask();
            return _neverSubscribedStatusViewModel;
        }

        if (!user.IsVpnSubscriptionActive())
        {
            await StopAutoconnectingTask();
            return _inactiveStatusViewModel;
        }

        // For active subscriptions auto-connect is left untouched and the VPN states model picks
        // its own box.
        return await _vpnStatesStatusViewModel.GetCurrentStatusBox();
    }

    private async Task StopAutoconnectingTask()
    {
        var selectedAutoConnectTypes = await _autoConnectPersistedSettings.GetSelectedAutoConnectTypes();
        // Only these two auto-connect types trigger a stop; other selected types keep running.
        if (selectedAutoConnectTypes.Contains(AutoConnectType.UntrustedWifi) ||
            selectedAutoConnectTypes.Contains(AutoConnectType.WifiAdapter))
        {
            _autoConnector.StopAutoConnecting();
        }
    }
}
