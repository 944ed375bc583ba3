/*
 * Decides whether a threat protection feature state counts as pending and whether a request origin
 * is a user action. It also decides whether such a user lacks access, then sends an unsubscribed
 * user to a dialog. IsUserUnsubscribed builds on IsCallerUserIntent, so only the listed user
 * origins ever query availability. ShowTpUnsubscribedNotification publishes its UI events through
 * the shared event facade and picks at most one dialog from the subscription state.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Messages.Tray;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Shared;
using static LorbeRel.Core.Enums.DialogService;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionFeatureManagerHelper : IThreatProtectionFeatureManagerHelper
{
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly ICurrentUser _currentUser;
    private readonly IEventFacade _eventFacade;

    public ThreatProtectionFeatureManagerHelper(IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck, ICurrentUser currentUser, IEventFacade eventFacade)
    {
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Four states count as pending: Pending, PendingDeepScan, Suspended and SuspendedDeepScan. Any
    /// other value of the enum returns false.
    /// </summary>
    public bool IsPendingState(ThreatProtectionFeatureState state) => state switch
    {
        ThreatProtectionFeatureState.Pending => true,
        ThreatProtectionFeatureState.PendingDeepScan => true,
        ThreatProtectionFeatureState.Suspended => true,
        ThreatProtectionFeatureState.SuspendedDeepScan => true,
        _ => false,
    };

    /// <summary>
    /// Returns true only for these twelve origins. Any other origin returns false, for example
    /// SubscriptionExpired, which ThreatProtectionManager uses when it stops features on its own.
    /// </summary>
    public bool IsCallerUserIntent(ThreatProtectionFeatureCallerOrigin caller)
    {
        return caller is ThreatProtectionFeatureCallerOrigin.TpToggle
            or ThreatProtectionFeatureCallerOrigin.TpSideBarToggle
            or ThreatProtectionFeatureCallerOrigin.AppStartup
            or ThreatProtectionFeatureCallerOrigin.TrayWindow
            or ThreatProtectionFeatureCallerOrigin.WebProtectionToggle
            or ThreatProtectionFeatureCallerOrigin.WebProtectionToggleSidebar
            or ThreatProtectionFeatureCallerOrigin.FileProtectionToggle
            or ThreatProtectionFeatureCallerOrigin.FileProtectionToggleSidebar
            or ThreatProtectionFeatureCallerOrigin.TpToggleAutoStart
            or ThreatProtectionFeatureCallerOrigin.VulnerabilityDetectionToggleSidebar
            or ThreatProtectionFeatureCallerOrigin.VulnerabilityDetectionToggle
            or ThreatProtectionFeatureCallerOrigin.TpToggleManualStart;
    }

    /// <summary>
    /// True only when the origin is a user-intent one and the availability check then reports
    /// threat protection as unavailable. Other origins return false without calling IsAvailable at
    /// all. Example: TrayWindow with availability false gives true, while SubscriptionExpired gives
    /// false whatever the availability.
    /// </summary>
    public async Task<bool> IsUserUnsubscribed(ThreatProtectionFeatureCallerOrigin caller)
    {
        bool isUserIntent = IsCallerUserIntent(caller);

        if (isUserIntent)
        {
            isUserIntent = !await _threatProtectionAvailabilityCheck.IsAvailable();
        }

        return isUserIntent;
    }

    public async Task ShowTpUnsubscribedNotification(ThreatProtectionFeatureCallerOrigin caller)
    {
        // A tray origin first shows the main shell and closes the tray. This runs before the login
        // check, so it happens even when the user is logged out and no dialog follows.
        if (caller == ThreatProtectionFeatureCallerOrigin.TrayWindow)
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowShell());
            await _eventFacade.PublishOnUIThreadAsync(new CloseTray());
        }

        if (!_currentUser.IsLoggedIn())
        {
            return;
        }

        // The branches are checked in order. An expired subscription always gets the
        // ThreatProtection dialog with the user's email, even when the VPN condition also holds. A
        // user with the VPN service but no valid subscription gets ExpiredPlan, and anyone else
        // without a valid subscription gets the upsell. A valid subscription gets no dialog. None
        // of the publishes are awaited.
        if (_threatProtectionAvailabilityCheck.IsSubscriptionExpired())
        {
            _eventFacade.Publish(new ModalDialogShowRequested(global::LorbeRel.Core.Enums.DialogService.ThreatProtection, "tp_sub_dialog", _currentUser.User.Email)).SafeIgnore();
        }
        else if (_currentUser.ServiceIsAvailable(global::LorbeRel.Core.Models.Users.Contracts.ServiceType.Vpn) && !_threatProtectionAvailabilityCheck.HasValidSubscription())
        {
            _eventFacade.Publish(new ModalDialogShowRequested(ExpiredPlan, "tp_sub_dialog")).SafeIgnore();
        }
        else if (!_threatProtectionAvailabilityCheck.HasValidSubscription())
        {
            _eventFacade.Publish(new ModalDialogShowRequested(ThreatProtectionUpsell, "tp_sub_dialog")).SafeIgnore();
        }
    }
}
