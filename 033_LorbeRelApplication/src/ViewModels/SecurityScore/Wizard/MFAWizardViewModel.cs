/*
 * Runs the MFA page of the security score wizard. Activation requests an MFA status refresh but
 * sets no state itself. FeatureIsEnabled and IsHidden are set only when an MFAFeatureStateChanged
 * message arrives and Handle copies its IsEnabled value. OpenMFALink requests a refresh, opens the
 * MFA link for the wizard and shows a busy state for a fixed delay. Every busy change is followed
 * by a WizardUpdateUi publish so the wizard re-reads the page.
 */
using System;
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
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard;

public class MFAWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, IUiEventHandler<MFAFeatureStateChanged>
{
    private readonly IMFASecurityFeature _mfaSecurityFeature;
    private readonly IEventFacade _eventFacade;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    public MFAWizardViewModel(IEventFacade eventFacade, IMFASecurityFeature mfaSecurityFeature)
    {
        _mfaSecurityFeature = mfaSecurityFeature;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// The wizard page position value, the highest of the three pages here.
    /// </summary>
    public override int Order => 6;
    public string PrimaryButtonTextLabel => TranslationKeys.WizardSetUpMFAButton.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.WizardSetUpMFASecondaryButton.GetValue();

    public bool FeatureIsEnabled
    {
        get => _featureIsEnabled;
        set
        {
            if (_featureIsEnabled == value)
            {
                return;
            }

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

    /// <summary>
    /// This override is not async. It returns the refresh request's task after passing it through
    /// SafeDiscard, so the enabled state is not known when activation finishes.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Unlike the other two pages, this analytics publish is given the activation cancellation
        // token.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.System, "mfa_wizard"), cancellationToken).SafeIgnore();
        return _mfaSecurityFeature.AskToRefreshMFAStatus().SafeDiscard();
    }

    public override async Task<bool> FeatureIsAvailable()
    {
        return await _mfaSecurityFeature.IsAvailable();
    }

    public async Task OpenMFALink()
    {
        _eventFacade.Publish(new SecurityScoreWizardEnableMFAClicked()).SafeIgnore();
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "setup_mfa", "mfa_wizard")).SafeIgnore();
        // Neither the refresh nor the link call is awaited. The busy state therefore lasts for the
        // one-second delay below, not for as long as the link takes to open.
        IsBusy = true;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
        _mfaSecurityFeature.AskToRefreshMFAStatus().SafeIgnore();
        _mfaSecurityFeature.OpenMFALink(MFADeepLinkType.Wizard).SafeIgnore();
        await Task.Delay(TimeSpan.FromSeconds(1));
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
    }

   
    public async Task Enable()
    {
        await OpenMFALink();
    }
    
    public async Task Handle(MFAFeatureStateChanged message, CancellationToken cancellationToken)
    {
        // The enabled state comes from the message payload, not from a query to the feature.
        // Hiding follows it, so a message with IsEnabled true hides the page.
        FeatureIsEnabled = message.IsEnabled;
        IsHidden = FeatureIsEnabled;
        await UpdateUI();
    }

    /// <summary>
    /// UpdateUI only clears the busy flag and notifies the wizard. FeatureIsEnabled and IsHidden
    /// must already have been set by the caller, as Handle does.
    /// </summary>
    private async Task UpdateUI()
    {
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
        await Task.CompletedTask;
    }
}
