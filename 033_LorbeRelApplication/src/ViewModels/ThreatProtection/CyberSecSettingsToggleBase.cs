/*
 * Base screen for a CyberSec on/off toggle. CyberSec has no backing field: it reads
 * ICyberSecManager.IsEnabled, and setting a different value starts TryEnable or TryDisable
 * fire-and-forget. CyberSec is re-notified right after a set, again when the toggle call finishes,
 * and on the manager's status and VPN reconnection events, so a binding re-reads the manager's
 * state each time. CyberSecAvailable is rechecked on each activation.
 */
#nullable enable
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.ThreatProtection;

public class CyberSecSettingsToggleBase : Screen
{
    private readonly ICyberSecManager _cyberSecManager;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionSubscriptionHelper _threatProtectionSubscriptionHelper;
    private bool _cyberSecAvailable;

    public CyberSecSettingsToggleBase(IThreatProtectionSubscriptionHelper threatProtectionSubscriptionHelper,
        ICyberSecManager cyberSecManager, IEventFacade eventFacade)
    {
        _threatProtectionSubscriptionHelper = threatProtectionSubscriptionHelper;
        _cyberSecManager = cyberSecManager;
        _eventFacade = eventFacade;
        // Both handlers only raise a CyberSec change notification and do not read the event
        // arguments.
        cyberSecManager.VpnReconnectionNeeded += CyberSecManagerOnVpnReconnectionNeeded;
        cyberSecManager.CyberSecStatusUpdated += UpdateCyberSecStatus;
    }

    public bool CyberSecAvailable
    {
        get => _cyberSecAvailable;
        set
        {
            if (_cyberSecAvailable == value) return;
            Set(ref _cyberSecAvailable, value);
            NotifyOfPropertyChange(nameof(CyberSecAvailable));
        }
    }

    public bool CyberSec
    {
        get => _cyberSecManager.IsEnabled;
        set
        {
            // An equal value starts no call but still notifies, so a binding that set it re-reads
            // the manager's state.
            if (value != _cyberSecManager.IsEnabled)
            {
                ToggleCyberSec(value).SafeIgnore();
            }

            NotifyOfPropertyChange(nameof(CyberSec));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await CheckCyberSecAvailability();
    }

    private async Task ToggleCyberSec(bool enable)
    {
        if (enable)
        {
            _eventFacade.Publish(new TPLiteModeEnableClicked()).SafeIgnore();
            // The analytics event goes out first, fire-and-forget. The toggle result is not
            // checked, and the notification after the await lets the binding show whatever state
            // the manager ended in.
            await _cyberSecManager.TryEnable();
        }
        else
        {
            _eventFacade.Publish(new TPLiteModeDisableClicked()).SafeIgnore();
            await _cyberSecManager.TryDisable();
        }

        NotifyOfPropertyChange(nameof(CyberSec));
    }

    private async Task CheckCyberSecAvailability()
    {
        // False for a threat-protection-only subscription, true otherwise.
        CyberSecAvailable = !await _threatProtectionSubscriptionHelper.IsTPOnlySubscription();
    }
    
    private void UpdateCyberSecStatus(object sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(CyberSec));
    }

    private void CyberSecManagerOnVpnReconnectionNeeded(object? sender, LorbeRel.Core.Common.EventArgs<bool> eventArgs)
    {
        NotifyOfPropertyChange(nameof(CyberSec));
    }
}
