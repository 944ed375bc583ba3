/*
 * Base view model for the status shown while the connection is up; it conducts pause-connection
 * popups, one active at a time, and subclasses supply the status text and the disconnect action.
 * Activation reads the feature configuration to decide whether the ISP information tooltip is
 * enabled. When the tooltip closes, an event is published whose identifier depends on whether the
 * ISP information had finished loading and, if it had, whether the load succeeded.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Status;

public abstract class BaseConnectedStatusViewModel: Conductor<PauseConnectionPopupViewModel>.Collection.OneActive, ITooltippable
{
    public abstract string Information { get; }

    public bool DisconnectPressed { get; set; }
    public StatusType StatusType { get; set; }

    public IspTooltipInformation TooltipInformation
    {
        get => _tooltipInformation;
        set => Set(ref _tooltipInformation, value);
    }

    public bool TooltipEnabled
    {
        get => _tooltipEnabled;
        set => Set(ref _tooltipEnabled, value);
    }

    /// <summary>
    /// Does nothing here, so the tooltip opens with whatever TooltipInformation already holds;
    /// subclasses may override it to load data first.
    /// </summary>
    public virtual Task ToolTipOpening()
    {
        return Task.CompletedTask;
    }

    public void ToolTipClosing()
    {
        // Three outcomes, each with its own identifier: load still unfinished, finished and
        // successful, or finished and failed. Each publish is fired without awaiting, so closing
        // never waits on the event facade.
        if (!TooltipInformation.LoadFinished)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("325goq658", VpnState.IspInfoUnstable)).SafeIgnore();
            return;
        }

        if (TooltipInformation.LoadSuccessful)
        {
            _eventFacade.Publish(new IspInformationTooltipShown("783krxc588", VpnState.IspInfoUnstable)).SafeIgnore();
        }
        else
        {
            _eventFacade.Publish(new IspInformationTooltipShown("235wka791", VpnState.IspInfoUnstable)).SafeIgnore();
        }
    }

    public bool FadeOut
    {
        get => _fadeOut;
        set => Set(ref _fadeOut, value);
    }

    /// <summary>
    /// The tooltip information starts from the caller's value, and TooltipEnabled stays false until
    /// activation.
    /// </summary>
    public BaseConnectedStatusViewModel(IspTooltipInformation tooltipInformation, IFeatureConfigFacade featureConfigFacade, IEventFacade eventFacade)
    {
        _tooltipInformation = tooltipInformation;
        _featureConfigFacade = featureConfigFacade;
        _eventFacade = eventFacade;
    }

    public abstract Task Disconnect();

    private bool _fadeOut;
    private readonly IFeatureConfigFacade _featureConfigFacade;
    private bool _tooltipEnabled;
    private readonly IEventFacade _eventFacade;
    private IspTooltipInformation _tooltipInformation;

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The flag is set before base activation runs, so once activation completes the tooltip
        // already reflects the feature configuration.
        TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }
}
