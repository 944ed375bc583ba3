/*
 * A wizard page that offers multi-factor authentication setup and tracks whether it is already on.
 * Activation logs a screen view and asks the feature to refresh its status. The state itself is
 * only learned from MFAFeatureStateChangedMessage, whose handler sets FeatureIsEnabled and
 * IsHidden and then publishes WizardUpdateUiMessage so the conductor re-reads this page. Enable,
 * which the conductor's primary action calls, opens the setup link inside a short busy spell.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;

public class MFAWizardViewModel : BaseWizardViewModel, IWizardPageViewModel, IHandle<MFAFeatureStateChangedMessage>
{
    private readonly IMFASecurityFeature _mfaSecurityFeature;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IEventFacade _eventFacade;
    private bool _featureIsEnabled;
    private bool _isBusy;
    private bool _isHidden;

    /// <summary>
    /// Pages are sorted by Order, so 6 puts this page after the threat protection page at 4.
    /// </summary>
    public override int Order => 6;
    public string PrimaryButtonTextLabel => TranslationKeys.MFA_Wizard_Setup.GetValue();
    public string SecondaryButtonTextLabel => TranslationKeys.MFA_Wizard_SkipButton.GetValue();
    public bool FeatureIsEnabled { get => _featureIsEnabled; set => Set(ref _featureIsEnabled, value); }
    public bool IsBusy { get => _isBusy; set => Set(ref _isBusy, value); }
    /// <summary>
    /// The conductor filters out hidden pages only when it activates, so setting this mid-session
    /// leaves the page in the current run.
    /// </summary>
    public bool IsHidden { get => _isHidden; set => Set(ref _isHidden, value); }

    public MFAWizardViewModel(IEventFacade eventFacade,
        IMFASecurityFeature mfaSecurityFeature,
        IBridaLiaAnalytics analytics) : base(eventFacade)
    {
        _mfaSecurityFeature = mfaSecurityFeature;
        _analytics = analytics;
        _eventFacade = eventFacade;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _analytics.TabOrScreenShown(string.Empty, "mfa_wizard");
        _mfaSecurityFeature.AskToRefreshMFAStatus();
    }

    public override async Task<bool> FeatureIsAvailable()
    {
        return await _mfaSecurityFeature.IsAvailable();
    }

    public async Task OpenMFALink()
    {
        _analytics.ButtonClicked("mfa_wizard", "setup_mfa");
        IsBusy = true;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
        // The refresh is asked for before the link opens; any new state still arrives only through
        // the state message.
        _mfaSecurityFeature.AskToRefreshMFAStatus();
        _mfaSecurityFeature.OpenMFALink(LorbeRel.Core.Enums.MFADeepLinkType.Entries);
        // The fixed one-second wait only holds IsBusy true for that long; it does not wait for
        // setup to finish.
        await Task.Delay(1000);
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
    }

    public async Task Enable()
    {
        await OpenMFALink();
    }

    public async Task HandleAsync(MFAFeatureStateChangedMessage message, CancellationToken cancellationToken)
    {
        FeatureIsEnabled = message.IsEnabled;
        // Once MFA is on, the page hides itself for later wizard runs.
        IsHidden = FeatureIsEnabled;
        await UpdateUI();
    }

    private async Task UpdateUI()
    {
        // Clears a busy flag that OpenMFALink may still have set when the state message arrives.
        IsBusy = false;
        _eventFacade.PublishOnUIThreadAsync(new WizardUpdateUiMessage());
        await Task.CompletedTask;
    }
}
