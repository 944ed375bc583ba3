/*
 * Drives the express onboarding screen. On activation it takes the zone's onboarding steps,
 * conducts them, and gathers the auto-connect feature, the kill switch and any step that is a
 * feature into one array. Property changes on those features and AutoConnectValueChanged messages
 * both recompute the animation, which is visible only while every feature is checked. Finish
 * publishes completion with that array, closes the screen and then saves the features. Dispose
 * detaches the property handlers added on activation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Application.UIServices.OnboardingSetup.Features;
using LorbeRel.Application.ViewModels.LanguageControl;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Application.ViewModels.Shell.ModularZones.Onboarding;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Onboarding;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;
using LorbeRel.Core.Models.Notifications;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;

namespace LorbeRel.Application.ViewModels.Onboarding;

public class ExpressOnboardingViewModel : Screen, IEventHandler<ShellWindowHiddenMessage>, IUiEventHandler<AutoConnectValueChanged>, IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly IOnboardingFeatureEnabler _onboardingFeatureEnabler;
    private readonly IOnboardingZoneItems _onboardingZoneItems;
    /// <summary>
    /// Empty until activation; All on an empty array is true, so the animation would show if
    /// recomputed before activation.
    /// </summary>
    private IOnboardingFeature[] _features = [];
    private bool _isAnimationVisible;
    private OnboardingZoneContentViewModel[] _onboardingFeatures;

    public ExpressOnboardingViewModel(
        IEventFacade eventFacade,
        KillSwitchOnboardingFeature killSwitchOnboardingFeature,
        AutoConnectOnboardingFeatureViewModel autoConnectOnboardingFeatureViewModel,
        LanguageButtonViewModel languageButton,
        IOnboardingFeatureEnabler onboardingFeatureEnabler,
        IOnboardingZoneItems onboardingZoneItems)
    {
        KillSwitch = killSwitchOnboardingFeature;
        AutoConnectOnboardingFeature = autoConnectOnboardingFeatureViewModel;
        _onboardingFeatureEnabler = onboardingFeatureEnabler;
        _onboardingZoneItems = onboardingZoneItems;
        _eventFacade = eventFacade;
        _onboardingFeatures = [];
        LanguageButton = languageButton;
        // Ties the language button's activation and deactivation to this screen.
        LanguageButton.ConductWith(this);
    }

    public LanguageButtonViewModel LanguageButton { get; }
    public AutoConnectOnboardingFeatureViewModel AutoConnectOnboardingFeature { get; }
    public KillSwitchOnboardingFeature KillSwitch { get; }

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
            NotifyOfPropertyChange(nameof(IsAnimationVisible));
        }
    }

    public OnboardingZoneContentViewModel[] OnboardingFeatures
    {
        get => _onboardingFeatures;
        set
        {
            if (Equals(_onboardingFeatures, value))
            {
                return;
            }

            _onboardingFeatures = value;
            NotifyOfPropertyChange(nameof(OnboardingFeatures));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Steps that are not OnboardingZoneContentViewModel are left out.
        OnboardingFeatures = _onboardingZoneItems.OnboardingSteps.OfType<OnboardingZoneContentViewModel>().ToArray();
        // Must follow the previous line, because GetFeatures reads OnboardingFeatures.
        _features = GetFeatures();

        foreach (OnboardingZoneContentViewModel feature in OnboardingFeatures)
        {
            feature.ConductWith(this);
        }

        await _eventFacade.PublishAsync(new AnalyticsEvent(
                UIAnalyticItemType.Map,
                "onboarding_express_setup",
                "map"),
            cancellationToken);

        // Only features that raise PropertyChanged are subscribed; others refresh the animation
        // only through FeatureToggled.
        foreach (IOnboardingFeature feature in _features)
        {
            if (feature is INotifyPropertyChanged changed)
            {
                changed.PropertyChanged += OnPropertyChanged;
            }
        }

        // Sets the initial animation state once the features are collected.
        UpdateAnimation();

        await base.OnActivateAsync(cancellationToken);
    }

    public async Task Finish()
    {
        // Completion is published and the screen closed before the features are saved, so saving
        // runs after the screen is gone.
        _eventFacade.PublishAndForget<OnboardingNextClicked>();
        await _eventFacade.PublishAsync(new ExpressOnboardingCompleted(_features));
        await TryCloseAsync();
        await _onboardingFeatureEnabler.SaveFeatures(_features);
    }

    public Task FeatureToggled()
    {
        UpdateAnimation();
        return Task.CompletedTask;
    }

    public async Task Handle(ShellWindowHiddenMessage notification, CancellationToken cancellationToken)
    {
        // Only an active onboarding screen reports a close when the shell window hides.
        if (IsActive)
        {
            await _eventFacade.PublishAsync(new AnalyticsEvent(
                    UIAnalyticItemType.Close,
                    "close",
                    "onboarding_express_setup"),
                cancellationToken);
        }
    }

    private void UpdateAnimation()
    {
        // For example, with three features where one is unchecked, the animation is hidden.
        IsAnimationVisible = _features.All(s => s.IsChecked);
    }

    private IOnboardingFeature[] GetFeatures()
    {
        List<IOnboardingFeature> onboardingFeatureItems =
        [
            AutoConnectOnboardingFeature.AutoConnect,
            KillSwitch
        ];
        // The array order is auto-connect first, then the kill switch, then the zone steps that
        // are features.
        onboardingFeatureItems.AddRange(OnboardingFeatures.OfType<IOnboardingFeature>());

        return [.. onboardingFeatureItems];
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Other property changes are ignored; only IsChecked affects the animation.
        if (e.PropertyName == nameof(IOnboardingFeature.IsChecked))
        {
            UpdateAnimation();
        }
    }

    public void Dispose()
    {
        // Unsubscribes only the features in the current array, which are the ones subscribed on
        // activation.
        foreach (IOnboardingFeature feature in _features)
        {
            if (feature is INotifyPropertyChanged changed)
            {
                changed.PropertyChanged -= OnPropertyChanged;
            }
        }
    }

    /// <summary>
    /// The auto-connect view model publishes this after each toggle; the carried value is not used,
    /// because the animation reads IsChecked from every feature.
    /// </summary>
    public Task Handle(AutoConnectValueChanged notification, CancellationToken cancellationToken)
    {
        return FeatureToggled();
    }
}
