/*
 * Runs the express onboarding screen. On activation it gathers the auto-connect feature, the
 * kill-switch feature when the config enables it, and the zone items into one feature list, and it
 * shows an animation only while every feature is checked. Changes reach it through PropertyChanged
 * on features that implement INotifyPropertyChanged and through the AutoConnectValueChanged
 * message. Finish closes the screen, saves the list through the feature enabler and publishes
 * OldExpressOnboardingCompleted. Dispose unsubscribes from feature changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.OldOnboardingSetup;
using LorbeRel.Application.UIServices.OldOnboardingSetup.Features;
using LorbeRel.Application.ViewModels.Shell.ModularZones.OldOnboarding;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.OldOnboarding;
using LorbeRel.Core.Messages.OldOnboarding;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using Screen = Caliburn.Micro.Screen;

namespace LorbeRel.Application.ViewModels.OldOnboarding;

public class OldExpressOnboardingViewModel : Screen,
    IUiEventHandler<AutoConnectValueChanged>,
    INotificationHandler<AutoConnectValueChanged>,
    IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly IOldOnboardingFeatureEnabler _oldOnboardingFeatureEnabler;
    private readonly IOldOnboardingZoneItems _oldOnboardingZoneItems;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    private readonly ILogger<OldExpressOnboardingViewModel> _logger;
    private IOldOnboardingFeature[] _features;
    private bool _isAnimationVisible;
    private OldOnboardingZoneContentViewModel[] _onboardingFeatures;

    public OldExpressOnboardingViewModel(
        IEventFacade eventFacade,
        KillSwitchOldOnboardingFeature killSwitchOldOnboardingFeature,
        OldAutoConnectOnboardingFeatureViewModel oldAutoConnectOnboardingFeatureViewModel,
        IOldOnboardingFeatureEnabler oldOnboardingFeatureEnabler,
        IOldOnboardingZoneItems oldOnboardingZoneItems,
        IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig,
        ILogger<OldExpressOnboardingViewModel> logger)
    {
        _eventFacade = eventFacade;
        // _features stays empty until activation, so Dispose before then unsubscribes nothing, and
        // UpdateAnimation would show the animation because All is true on an empty list.
        _features = [];
        _oldOnboardingFeatureEnabler = oldOnboardingFeatureEnabler;
        _oldOnboardingZoneItems = oldOnboardingZoneItems;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _logger = logger;

        // Read once from the current config, whereas GetFeatures reads the config again at each
        // activation.
        KillSwitchLightVisibility = lorbeRelFeatureConfig.CurrentValue.IsKillSwitchLiteEnabled;

        AutoConnectOnboardingFeature = oldAutoConnectOnboardingFeatureViewModel;
        KillSwitch = killSwitchOldOnboardingFeature;
        _onboardingFeatures = [];
    }

    public bool KillSwitchLightVisibility { get; }

    public OldAutoConnectOnboardingFeatureViewModel AutoConnectOnboardingFeature { get; }

    public KillSwitchOldOnboardingFeature KillSwitch { get; }

    public bool IsAnimationVisible
    {
        get => _isAnimationVisible;

        private set
        {
            if (_isAnimationVisible == value)
            {
                return;
            }

            _isAnimationVisible = value;
            NotifyOfPropertyChange(() => IsAnimationVisible);
        }
    }

    public OldOnboardingZoneContentViewModel[] OnboardingFeatures
    {
        get => _onboardingFeatures;

        set
        {
            // Equals on arrays compares references, so any newly built array notifies even if it
            // holds the same items.
            if (Equals(_onboardingFeatures, value))
            {
                return;
            }

            _onboardingFeatures = value;
            NotifyOfPropertyChange(() => OnboardingFeatures);
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The zone items are snapshotted first because GetFeatures spreads OnboardingFeatures into
        // the feature list.
        OnboardingFeatures = _oldOnboardingZoneItems.Items.ToArray();
        _features = GetFeatures();
        _logger.LogInformation("Activating the Onboarding dialog with {featuresCount} features.", _features.Length);

        foreach (var testVpnOnboardingFeature in OnboardingFeatures)
        {
            // ConductWith ties each zone item's activation and deactivation to this screen's
            // lifecycle.
            testVpnOnboardingFeature.ConductWith(this);
        }

        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Map, "onboarding_express_setup", "map"),
            cancellationToken);

        // Only features that raise PropertyChanged can update the animation this way; the
        // auto-connect feature's changes also arrive through Handle.
        foreach (var feature in _features)
        {
            if (feature is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnPropertyChanged;
            }
        }

        // Sets the initial animation state before the base activation runs.
        UpdateAnimation();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Closes before saving; the list that is saved and published is the one built at the last
    /// activation.
    /// </summary>
    public async Task Finish()
    {
        await TryCloseAsync();
        await _oldOnboardingFeatureEnabler.SaveFeatures(_features);
        await _eventFacade.PublishAsync(new OldExpressOnboardingCompleted(_features));
    }

    public Task FeatureToggled()
    {
        UpdateAnimation();
        return Task.CompletedTask;
    }

    public void CloseClicked()
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "close", "onboarding_express_setup"));
    }

    private void UpdateAnimation()
    {
        // For example, auto-connect checked but one zone item unchecked hides the animation.
        IsAnimationVisible = _features.All(s => s.IsChecked);
    }

    private IOldOnboardingFeature[] GetFeatures()
    {
        // Auto-connect always comes first, the kill switch second when enabled, then the zone
        // items in their original order.
        if (_lorbeRelFeatureConfig.CurrentValue.IsKillSwitchLiteEnabled)
        {
            return
            [
                AutoConnectOnboardingFeature.AutoConnect, KillSwitch, ..OnboardingFeatures
            ];
        }
        
        return
        [
            AutoConnectOnboardingFeature.AutoConnect, ..OnboardingFeatures
        ];
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only IsChecked affects the animation; changes to other properties are ignored.
        if (e.PropertyName == nameof(IOldOnboardingFeature.IsChecked))
        {
            UpdateAnimation();
        }
    }

    public void Dispose()
    {
        foreach (var feature in _features)
        {
            if (feature is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnPropertyChanged;
            }
        }
    }

    /// <summary>
    /// Handles the auto-connect message for both the UI event and MediatR pipelines. The message's
    /// flag is not read; the animation is recomputed from every feature's IsChecked.
    /// </summary>
    public Task Handle(AutoConnectValueChanged notification, CancellationToken cancellationToken)
    {
        return FeatureToggled();
    }
}
