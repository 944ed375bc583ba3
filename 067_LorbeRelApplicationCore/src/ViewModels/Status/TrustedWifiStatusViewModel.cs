/*
 * Status box for a connection on a trusted Wi-Fi network. From it the user can untrust the current
 * network and view an ISP information tooltip. Whether the tooltip is available is refreshed from
 * feature config on each activation. Opening the tooltip shows a loading state and asks the
 * provider to refresh. Closing it publishes one of three events depending on how loading ended.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Logging;
using LorbeRel.Shared;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Status;

public class TrustedWifiStatusViewModel : Screen, ITooltippable
{
    private readonly IEventFacade _eventFacade;
    private readonly IIspInformationProvider _ispInformationProvider;
    private readonly ITrustedWifiManager _trustedWifiManager;
    private readonly IFeatureConfigFacade _featureConfigFacade;

    private readonly LorbeRel.Logging.Abstractions.ILog _log = LogProvider.GetCurrentClassLogger();

    private IspTooltipInformation _tooltipInformation;
    private bool _tooltipEnabled;

    public TrustedWifiStatusViewModel(IFeatureConfigFacade featureConfigFacade,
        IIspInformationProvider ispInformationProvider,
        ITrustedWifiManager trustedWifiManager,
        IEventFacade eventFacade)
    {
        _featureConfigFacade = featureConfigFacade;
        _ispInformationProvider = ispInformationProvider;
        _trustedWifiManager = trustedWifiManager;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// Bound by the view to decide whether the ISP tooltip can be shown.
    /// </summary>
    public bool TooltipEnabled
    {
        get => _tooltipEnabled;
        set
        {
            Set(ref _tooltipEnabled, value);
        }
    }

    protected override async System.Threading.Tasks.Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Read on each activation, so a config change takes effect the next time this box is
        // activated.
        TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Being async void, callers cannot await or observe errors. The work checks the trusted state
    /// on a thread-pool thread and untrusts the connected network only when it is currently
    /// trusted.
    /// </summary>
    public async void Untrust()
    {
        await Task.Run(async () =>
        {
            var isConnectedToTrustedWifi = await _trustedWifiManager.IsConnectedToTrustedWifi();

            // The flag is logged before the branch, so the log shows it even when nothing is
            // untrusted.
            _log.Info($"Untrusting current Wifi using status bar. Parameters: IsConnectedToTrustedWifi: {isConnectedToTrustedWifi}");

            if (isConnectedToTrustedWifi)
            {
                // The SSID is fetched at this point and wrapped in a Wifi for the manager.
                await _trustedWifiManager.UntrustWifi(new Wifi(await _trustedWifiManager.GetConnectedWifiNetworkSSID()));
            }
        });
    }

    public IspTooltipInformation TooltipInformation
    {
        get => _tooltipInformation;
        set
        {
            Set(ref _tooltipInformation, value);
        }
    }

    public async Task ToolTipOpening()
    {
        // The placeholder stays until something else assigns the loaded information; this method
        // only starts the refresh.
        TooltipInformation = IspTooltipInformation.InformationLoading;
        await _ispInformationProvider.UpdateIspInformation(false);
    }

    public void ToolTipClosing()
    {
        // Three outcomes map to three event codes: still loading, loaded successfully, or loaded
        // with failure; all are tagged VpnState.Connected.
        if (!TooltipInformation.LoadFinished)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("325goq658", VpnState.Connected)).SafeIgnore();
        }
        else if (TooltipInformation.LoadSuccessful)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("783krxc588", VpnState.Connected)).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new IspInformationTooltipShown("235wka791", VpnState.Connected)).SafeIgnore();
        }
    }
}
