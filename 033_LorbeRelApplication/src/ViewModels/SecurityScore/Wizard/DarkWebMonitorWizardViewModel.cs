/*
 * Wizard page that offers to turn on dark web monitor. UpdateUI is its one refresh step, run on
 * activation, after an enable request and on each BreachScannerFeatureStateChanged message. It
 * reads whether the feature is enabled, hides the page once it is, clears the busy flag and
 * publishes WizardUpdateUi on the UI thread. Enabling marks the page busy and publishes
 * WizardUpdateUi before the feature call is awaited, so the busy state goes out while the call
 * runs.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard;

public class DarkWebMonitorWizardViewModel : BaseWizardViewModel, IWizardPageViewModel,
    IUiEventHandler<BreachScannerFeatureStateChanged>
{
    private readonly IDarkWebMonitorSecurityFeature _darkWebMonitorSecurityFeature;
    private readonly IEventFacade _eventFacade;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    public override int Order => 5;
    public string PrimaryButtonTextLabel => TranslationKeys.SecurityScoreWizardTurnOnDarkWebMonitor.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.SecurityScoreWizardSkipDarkWebMonitor.GetValue();

    public bool FeatureIsEnabled
    {
        get => _featureIsEnabled;
        set
        {
            if (_featureIsEnabled == value) return;

            _featureIsEnabled = value;
            NotifyOfPropertyChange(nameof(FeatureIsEnabled));
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value) return;

            _isBusy = value;
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }

    public bool IsHidden
    {
        get => _isHidden;
        set
        {
            if (_isHidden == value) return;

            _isHidden = value;
            NotifyOfPropertyChange(nameof(IsHidden));
        }
    }

    public DarkWebMonitorWizardViewModel(IEventFacade eventFacade,
        IDarkWebMonitorSecurityFeature darkWebMonitorSecurityFeature)
    {
        _darkWebMonitorSecurityFeature = darkWebMonitorSecurityFeature;
        _eventFacade = eventFacade;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // A view analytics event is published fire-and-forget on each activation, before the page
        // state is refreshed.
        _eventFacade.Publish(new AnalyticsEvent(
                global::LorbeRel.Core.Enums.UIAnalyticItemType.View,
                "dwm_wizard",
                string.Empty,
                null))
            .SafeIgnore();

        await UpdateUI();
    }

    /// <summary>
    /// Replaces the base default of true with the dark web monitor feature's own availability.
    /// </summary>
    public override async Task<bool> FeatureIsAvailable()
    {
        return await _darkWebMonitorSecurityFeature.IsAvailable();
    }

    public async Task EnableDarkWebMonitor()
    {
        // Analytics
        _eventFacade.Publish(new SecurityScoreWizardEnableDarkWebMonitorClicked()).SafeIgnore();
        _eventFacade.Publish(new AnalyticsEvent(
                global::LorbeRel.Core.Enums.UIAnalyticItemType.Button,
                "turn_on_dwm",
                "dwm_wizard",
                null))
            .SafeIgnore();

        // Busy is published before the awaited enable call, and UpdateUI clears it after the call
        // returns.
        IsBusy = true;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();

        await _darkWebMonitorSecurityFeature.EnableDarkWebMonitor();
        await UpdateUI();
    }

    /// <summary>
    /// Runs the same path as the turn-on button, analytics included.
    /// </summary>
    public async Task Enable()
    {
        await EnableDarkWebMonitor();
    }

    public async Task Handle(BreachScannerFeatureStateChanged message, CancellationToken cancellationToken)
    {
        await UpdateUI();
    }

    public async Task UpdateUI()
    {
        FeatureIsEnabled = await _darkWebMonitorSecurityFeature.IsEnabled();
        // The page is hidden exactly while the feature is on, so turning the feature off elsewhere
        // shows the page again on the next refresh.
        IsHidden = FeatureIsEnabled;
        // Cleared on every refresh, including one started by a state-change message while an
        // enable call is still running.
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
    }
}
