/*
 * Base view model for the status shown while a connection is being made; subclasses supply the
 * status text and the cancel action. Its tooltip is fixed at the loading state and its opening and
 * closing hooks do nothing. Activation enables or disables the tooltip from the feature
 * configuration.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Status.Models;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.Core.ViewModels.Status;

public abstract class BaseConnectingStatusViewModel : Screen, ITooltippable
{
    public abstract string Information { get; }
    /// <summary>
    /// Starts in the loading state, and nothing in this class changes it.
    /// </summary>
    public IspTooltipInformation TooltipInformation { get; set; } = IspTooltipInformation.InformationLoading;

    public bool TooltipEnabled
    {
        get => _tooltipEnabled;
        set => Set(ref _tooltipEnabled, value);
    }

    public Task ToolTipOpening()
    {
        return Task.CompletedTask;
    }

    public void ToolTipClosing()
    {
    }

    public BaseConnectingStatusViewModel(IFeatureConfigFacade featureConfigFacade)
    {
        _featureConfigFacade = featureConfigFacade;
    }

    public abstract Task Cancel();

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Assigned before base activation, so the tooltip flag is final by the time activation
        // completes.
        TooltipEnabled = await _featureConfigFacade.IsIpInfoIconEnabled(cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    private readonly IFeatureConfigFacade _featureConfigFacade;
    private bool _tooltipEnabled;
}
