/*
 * Runs the file protection page of the security score wizard. On activation it reads whether the
 * feature is enabled and copies that into FeatureIsEnabled, IsHidden and IsBusy. TurnOn only asks
 * the feature to turn on. The visible state then follows the FileProtectionStateHaveChanged
 * messages that this class handles. Each completed UI update ends by publishing WizardUpdateUi, so
 * the hosting wizard can re-read this page's properties.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Localization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard;

public class FileProtectionWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, IUiEventHandler<FileProtectionStateHaveChanged>
{
    private readonly IFileProtectionSecurityFeature _securityFeature;
    private readonly IEventFacade _eventFacade;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    public FileProtectionWizardViewModel(IEventFacade eventFacade, IFileProtectionSecurityFeature securityFeature)
    {
        _eventFacade = eventFacade;
        _securityFeature = securityFeature;
    }

    /// <summary>
    /// The wizard page position value. In these files the kill switch page returns 2 and the MFA
    /// page returns 6.
    /// </summary>
    public override int Order => 4;
    public string PrimaryButtonTextLabel => TranslationKeys.WizardSubscriptionButton.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.WizardPrimaryButton.GetValue();

    public bool FeatureIsEnabled
    {
        get => _featureIsEnabled;
        set
        {
            // The equality guard means a binding only gets a change notification when the value
            // actually changes. The same pattern is used for IsBusy and IsHidden.
            if (_featureIsEnabled == value)
                return;

            _featureIsEnabled = value;
            NotifyOfPropertyChange(nameof(FeatureIsEnabled));
        }
    }

    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
            {
                return;
            }

            _isBusy = value;
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }

    public bool IsHidden
    {
        get => _isHidden;
        set
        {
            if (_isHidden == value)
                return;

            _isHidden = value;
            NotifyOfPropertyChange(nameof(IsHidden));
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The analytics publish is not awaited. Its task goes through SafeIgnore, so activation
        // carries on straight to the IsEnabled query.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.System, "file_protection_wizard")).SafeIgnore();
        var isEnabled = await _securityFeature.IsEnabled();
        UpdateUI(isEnabled);
    }

    public override async Task<bool> FeatureIsAvailable()
    {
        return await _securityFeature.IsAvailable();
    }

    public async Task TurnOn()
    {
        _eventFacade.Publish(new SecurityScoreWizardEnableFileProtectionClicked()).SafeIgnore();
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "turn_on_file_protection", "file_protection_wizard")).SafeIgnore();
        // IsBusy is not set here. The busy indicator comes from the TurningOn state message that
        // Handle receives afterwards.
        await _securityFeature.TurnOn();
    }

    public async Task Enable()
    {
        await TurnOn();
    }

    public async Task Handle(FileProtectionStateHaveChanged message, CancellationToken cancellationToken)
    {
        // Transitional states only switch on the busy flag. FeatureIsEnabled and IsHidden keep
        // their previous values, and no WizardUpdateUi is published for these states.
        if (message.State == ThreatProtectionFeatureState.TurningOn ||
            message.State == ThreatProtectionFeatureState.TurningOff)
        {
            IsBusy = true;
            return;
        }

        // Every other state counts as enabled only when it is On. For example, Off gives
        // FeatureIsEnabled false, IsHidden false and IsBusy false.
        UpdateUI(message.State == ThreatProtectionFeatureState.On);
        await Task.CompletedTask;
    }

    private void UpdateUI(bool isEnabled)
    {
        FeatureIsEnabled = isEnabled;
        // The page hides itself once the feature is on. IsHidden reads the property just assigned,
        // so this line must come after the FeatureIsEnabled assignment.
        IsHidden = FeatureIsEnabled;
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
    }
}
