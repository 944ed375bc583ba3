/*
 * A wizard page that turns on threat protection. Unlike the MFA page, it reads the state itself:
 * on activation and on every ThreatProtectionStateChangeMessage, UpdateUI asks the feature whether
 * protection is enabled, hides the page when it is, clears busy and publishes
 * WizardUpdateUiMessage. Enable, which the conductor's primary action calls, runs TurnOn. TurnOn
 * shows the busy state, closes the wizard first if the protection intro has not been shown, and
 * then stores the feature's TurnOn result as the enabled flag.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;

public class ThreatProtectionWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, IHandle<ThreatProtectionStateChangeMessage>
{
    private readonly IThreatProtectionSecurityFeature _securityFeature;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IEventFacade _eventFacade;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    /// <summary>
    /// Order 4 puts this page before the MFA page at 6.
    /// </summary>
    public override int Order => 4;
    public string PrimaryButtonTextLabel => TranslationKeys.SSW_ThreatProtection_TurnOnButton.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.SSW_ThreatProtection_SkipButton.GetValue();
    public bool FeatureIsEnabled { get => _featureIsEnabled; set => Set(ref _featureIsEnabled, value); }
    public bool IsBusy { get => _isBusy; set => Set(ref _isBusy, value); }
    public bool IsHidden { get => _isHidden; set => Set(ref _isHidden, value); }

    public ThreatProtectionWizardViewModel(
        IEventFacade eventFacade,
        IThreatProtectionSecurityFeature securityFeature,
        IBridaLiaAnalytics analytics) : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _securityFeature = securityFeature;
        _analytics = analytics;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _analytics.TabOrScreenShown(string.Empty, "tp_wizard");
        await UpdateUI();
    }

    public override async Task<bool> FeatureIsAvailable()
    {
        return await _securityFeature.IsAvailable();
    }

    public async Task TurnOn()
    {
        _analytics.ButtonClicked("tp_wizard", "turn_on_tp");

        IsBusy = true;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
        // When the intro has not been shown, the close message is awaited so the conductor closes
        // the wizard. TurnOn is still called afterwards.
        if (!_securityFeature.IsThreatProtectionIntroShowed())
        {
            await _eventFacade.PublishOnUIThreadAsync(new CloseWizardMessage());
        }
        // IsHidden is not changed here; it follows FeatureIsEnabled only when UpdateUI runs.
        FeatureIsEnabled = await _securityFeature.TurnOn();
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
    }

    public async Task Enable()
    {
        await TurnOn();
    }

    public async Task HandleAsync(ThreatProtectionStateChangeMessage message, CancellationToken cancellationToken)
    {
        await UpdateUI();
    }

    private async Task UpdateUI()
    {
        // UpdateUI reads the live state from the feature instead of the cached flag, so a change
        // made outside the wizard also shows up here.
        FeatureIsEnabled = await _securityFeature.IsEnabled();
        // An enabled feature hides this page from the next wizard run.
        IsHidden = FeatureIsEnabled;
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
        await Task.CompletedTask;
    }
}
