/*
 * Runs the internet kill switch page of the security score wizard. Before turning the feature on,
 * TurnOn marks the page busy and shows a yes/cancel dialog. A cancel clears the busy state, while
 * a confirmation turns the kill switch on. After turning it on, TurnOn publishes
 * InternetKillSwitchFeatureStateChanged. This class handles that message itself by re-querying the
 * feature in UpdateUI, which also clears the busy flag and notifies the wizard. Activation goes
 * through the same UpdateUI path.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Localization;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SecurityScore.Wizard;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.SecurityScore;
using IWizardPageViewModel = LorbeRel.Application.Core.ViewModels.SecurityScore.IWizardPageViewModel;

namespace LorbeRel.Application.ViewModels.SecurityScore.Wizard;

public class KillSwitchWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, IUiEventHandler<InternetKillSwitchFeatureStateChanged>
{
    private readonly IInternetKillSwitchSecurityFeature _killSwitchSecurityFeature;
    private readonly IConnectToVPNSecurityFeature _connectToVpnSecurityFeature;
    private readonly IEventFacade _eventFacade;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    public KillSwitchWizardViewModel(IEventFacade eventFacade, IInternetKillSwitchSecurityFeature killSwitchSecurityFeature, IMessageBoxesHandler messageBoxesHandler, IConnectToVPNSecurityFeature connectToVpnSecurityFeature)
    {
        _killSwitchSecurityFeature = killSwitchSecurityFeature;
        _connectToVpnSecurityFeature = connectToVpnSecurityFeature;
        _eventFacade = eventFacade;
        _messageBoxesHandler = messageBoxesHandler;
    }

    /// <summary>
    /// The wizard page position value. It sits before the file protection page (4) and the MFA page
    /// (6).
    /// </summary>
    public override int Order => 2;
    public string PrimaryButtonTextLabel => TranslationKeys.WizardKillSwitchButton.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.WizardKillSwitchSecondaryButton.GetValue();

    public bool FeatureIsEnabled
    {
        get => _featureIsEnabled;
        set
        {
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
                return;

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
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.System, "internet_kill_switch_wizard")).SafeIgnore();
        await UpdateUI();
    }

    public async Task TurnOn()
    {
        _eventFacade.Publish(new SecurityScoreWizardEnableKillSwitchClicked()).SafeIgnore();
        // Busy is raised and the wizard notified before the dialog opens. That way the page shows
        // as busy the whole time the user is deciding.
        IsBusy = true;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
        
        // On cancel, the busy state has to be undone by hand here. No state-change message follows
        // to reset it the way it does after a successful TurnOn.
        if (!await KillSwitchPreferenceConfirmed())
        {
            IsBusy = false;
            _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
            return;
        }

        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Click, "turn_on_internet_kill_switch", "internet_kill_switch_wizard")).SafeIgnore();
        await _killSwitchSecurityFeature.TurnOn();
        // This message comes back to this class's own Handle. Handle calls UpdateUI, which reads
        // the real enabled state and sets IsBusy back to false.
        _eventFacade.PublishOnUIThreadAsync(new InternetKillSwitchFeatureStateChanged()).SafeIgnore();
    }

    public async Task Enable()
    {
        await TurnOn();
    }
    
    private async Task<bool> KillSwitchPreferenceConfirmed()
    {
        var message = TranslationKeys.ConnectToVpnKillSwitchPreference.GetValue();
        var description = TranslationKeys.ConnectToVpnKillSwitchPreferenceDescription.GetValue();
        var yesLabel = TranslationKeys.ChangeSettings.GetValue();
        var cancelLabel = TranslationKeys.HeaderDialogsCancel.GetValue();

        // A null dialog result counts as not confirmed, the same as pressing cancel.
        return await _messageBoxesHandler.ShowYesCancelDialog(message, description, yesLabel, cancelLabel) ?? false;
    }
    
    public async Task Handle(InternetKillSwitchFeatureStateChanged message, CancellationToken cancellationToken)
    {
        await UpdateUI();
    }

    private async Task UpdateUI()
    {
        // The enabled state is always read from the feature rather than from the message. That is
        // why the InternetKillSwitchFeatureStateChanged published by TurnOn needs no payload.
        FeatureIsEnabled = await _killSwitchSecurityFeature.IsEnabled();
        // The page hides once the kill switch reports it is enabled.
        IsHidden = FeatureIsEnabled;
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUi()).SafeIgnore();
        await Task.CompletedTask;
    }
}
