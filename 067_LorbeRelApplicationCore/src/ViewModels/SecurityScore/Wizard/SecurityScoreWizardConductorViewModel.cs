/*
 * Hosts the security score wizard pages and shows one at a time. The injected pages are sorted by
 * Order once, and on each activation the list is narrowed to pages that are not hidden. Navigation
 * walks that list and skips pages whose FeatureIsAvailable returns false. The button texts and
 * pass-through flags are read from the current page and refreshed when a page is activated or any
 * page publishes WizardUpdateUiMessage. Score changes feed SecurityScore and the progress ring,
 * CloseWizardMessage closes the wizard, and OnClose marks the wizard completed.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.SecurityScore.Controls.ProgressRing;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard;

public class SecurityScoreWizardConductorViewModel :
    Conductor<Screen>.Collection.OneActive,
    IHandle<SecurityScoreChangedMessage>,
    IHandle<CloseWizardMessage>,
    IHandle<WizardUpdateUiMessage>
{
    /// <summary>
    /// The full sorted set is kept, so a page that was hidden in one run can come back in a later
    /// activation once its IsHidden turns false.
    /// </summary>
    private readonly List<IWizardPageViewModel> _allWizardPages;
    /// <summary>
    /// All indexes in GetWizardPage refer to this visible subset, which is rebuilt only in
    /// OnActivateAsync.
    /// </summary>
    private List<IWizardPageViewModel> _wizardPages;
    private readonly ISecurityScoreWizard _scoreWizard;
    private readonly IBridaLiaAnalytics _analytics;
    private int _score;
    private string _primaryButtonText;
    private string _secondaryButtonText;
    /// <summary>
    /// After ActivateItemAsync this is the same object as ActiveItem, seen through the page
    /// interface; it is null before the first activation, which the ?. checks below cover.
    /// </summary>
    private IWizardPageViewModel _currentPage;
    private SecurityScoreProgressViewModel _progressCircle;

    public int SecurityScore { get => _score; set => Set(ref _score, value); }
    public string PrimaryButtonText { get => _primaryButtonText; set => Set(ref _primaryButtonText, value); }
    public string SecondaryButtonText { get => _secondaryButtonText; set => Set(ref _secondaryButtonText, value); }
    /// <summary>
    /// These computed properties raise no change events of their own; UpdateUI raises them by hand.
    /// </summary>
    public bool IsBusy => _currentPage?.IsBusy ?? false;
    public bool FeatureIsEnabled => _currentPage?.FeatureIsEnabled ?? false;
    public bool IsEnabled => !FeatureIsEnabled;
    public bool IsFirstPage => _currentPage?.IsFirstPage ?? false;
    public bool IsLastPage => _currentPage?.IsLastPage ?? false;
    public SecurityScoreProgressViewModel ProgressCircle { get => _progressCircle; set => Set(ref _progressCircle, value); }

    public SecurityScoreWizardConductorViewModel(IEnumerable<IWizardPageViewModel> wizardPages,
        ISecurityScoreWizard scoreWizard,
        IBridaLiaAnalytics analytics)
    {
        _scoreWizard = scoreWizard;
        _analytics = analytics;
        ProgressCircle = new SecurityScoreProgressViewModel();
        _allWizardPages = wizardPages.OrderBy(l => l.Order).ToList();
        _wizardPages = _allWizardPages;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _wizardPages = _allWizardPages
            .Where(x => !x.IsHidden)
            .OrderBy(l => l.Order)
            .ToList();
        // A null current page asks for the first available page; if there is none, nothing is
        // activated and _currentPage stays null.
        var firstPage = await GetWizardPage(null, WizardNavigation.Next);
        if (firstPage != null)
        {
            await ActivateItemAsync(firstPage);
        }
        // Marks the first and last available pages, which IsFirstPage, IsLastPage and
        // NextPageOrClose rely on.
        await SetupFirstPage();
        await SetupLastPage();
        await base.OnActivateAsync(cancellationToken);
    }

    public override async Task ActivateItemAsync(Screen item, CancellationToken cancellationToken = default)
    {
        // The as cast yields null for a Screen that is not a wizard page.
        _currentPage = item as IWizardPageViewModel;
        await base.ActivateItemAsync(item, cancellationToken);
        await UpdateUI();
    }

    private async Task UpdateUI()
    {
        NotifyOfPropertyChange(nameof(IsFirstPage));
        NotifyOfPropertyChange(nameof(IsLastPage));
        NotifyOfPropertyChange(nameof(IsBusy));
        NotifyOfPropertyChange(nameof(FeatureIsEnabled));
        NotifyOfPropertyChange(nameof(IsEnabled));

        // When the feature is on, the primary button moves on ("got it" on the last page, next
        // otherwise) and the page supplies the skip text. When it is off, the page supplies the
        // primary text and a generic skip label is used.
        if (FeatureIsEnabled)
        {
            PrimaryButtonText = _currentPage?.IsLastPage == true ? TranslationKeys.SSW_GotIt.GetValue() : TranslationKeys.MFA_Wizard_Set_Nexbutton.GetValue();
            SecondaryButtonText = _currentPage?.SecondaryButtonTextLabel;
        }
        else
        {
            PrimaryButtonText = _currentPage?.PrimaryButtonTextLabel;
            SecondaryButtonText = TranslationKeys.ButtonSkip.GetValue();
        }
    }

    public async Task PrimaryAction()
    {
        // With the feature off, the primary button turns it on through the page. With it on, the
        // button acts as a skip and also sends the skip_this_step analytics event.
        if (!FeatureIsEnabled)
        {
            await _currentPage.Enable();
        }
        else
        {
            await SecondaryAction();
        }
    }

    public async Task SecondaryAction()
    {
        SendButtonClickedAnalytics("skip_this_step");
        await NextPageOrClose();
    }

    public async Task NextPage()
    {
        var page = await GetWizardPage(ActiveItem, WizardNavigation.Next);
        if (page != null)
        {
            await ActivateItemAsync(page);
        }
    }

    public async Task PreviousPage()
    {
        var page = await GetWizardPage(ActiveItem, WizardNavigation.Back);
        if (page != null)
        {
            await ActivateItemAsync(page);
        }
    }

    public async Task OnClose()
    {
        // The wizard is marked completed only once, however often it is closed.
        if (!_scoreWizard.IsCompleted())
        {
            _scoreWizard.SetCompleted();
        }

        await (_currentPage as Screen).DeactivateAsync(true);
    }

    public async Task HandleAsync(SecurityScoreChangedMessage message, CancellationToken cancellationToken)
    {
        SecurityScore = message.SecurityScore;
        ProgressCircle.Value = message.SecurityScore;
        await Task.CompletedTask;
    }

    public async Task HandleAsync(CloseWizardMessage message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    public async Task HandleAsync(WizardUpdateUiMessage message, CancellationToken cancellationToken)
    {
        await UpdateUI();
    }

    private async Task NextPageOrClose()
    {
        // Skipping on the last page closes the wizard instead of moving on.
        if (_currentPage.IsLastPage)
        {
            await TryCloseAsync();
        }
        else
        {
            await NextPage();
        }
    }

    /// <summary>
    /// Finds the neighbour of currentPage in the given direction, or the first list entry when
    /// currentPage is null, and returns null past either end of the list.
    /// </summary>
    private async Task<Screen> GetWizardPage(Screen currentPage, WizardNavigation navigation)
    {
        IWizardPageViewModel nextPage;

        if (currentPage == null)
        {
            // Every page may be hidden, which leaves no page to start at.
            if (_wizardPages.Count == 0)
            {
                return null;
            }

            nextPage = _wizardPages[0];
        }
        else
        {
            // The enum value is added to the index as a step. IndexOf gives -1 for a page not in
            // the list, so with a step of 1 the search starts again at index 0.
            int nextPageIndex = _wizardPages.IndexOf(currentPage as IWizardPageViewModel) + (int)navigation;
            if (nextPageIndex < 0 || nextPageIndex > _wizardPages.Count - 1)
            {
                // For example, with 4 pages and a step of 1, moving from index 3 gives 4, which is
                // greater than 3, so the result is null.
                return null;
            }
            nextPage = _wizardPages[nextPageIndex];
        }

        if (await nextPage.FeatureIsAvailable())
        {
            return nextPage as Screen;
        }

        // An unavailable page is skipped by searching again from that page in the same direction;
        // this ends at an available page or at a list end.
        return await GetWizardPage(nextPage as Screen, navigation);
    }

    private async Task SetupFirstPage()
    {
        // All flags are cleared first, so only one page is marked even if availability changed
        // since the last activation.
        _wizardPages.ForEach(x => x.UnsetAsFirstPage());
        foreach (var page in _wizardPages.OrderBy(x => x.Order))
        {
            if (await page.FeatureIsAvailable())
            {
                page.SetAsFirstPage();
                break;
            }
        }
    }

    private async Task SetupLastPage()
    {
        _wizardPages.ForEach(x => x.UnsetAsLastPage());
        // Walks from the highest Order down, so the last available page gets the flag.
        foreach (var page in _wizardPages.OrderByDescending(x => x.Order))
        {
            if (await page.FeatureIsAvailable())
            {
                page.SetAsLastPage();
                break;
            }
        }
    }

    private void SendButtonClickedAnalytics(string itemName)
    {
        var tabName = string.Empty;
        // Pages not matched here are logged with an empty tab name.
        switch (_currentPage)
        {
            case VpnConnectionWizardViewModel:
                tabName = "quick_connect_wizard";
                break;
            case KillSwitchWizardViewModel:
                tabName = "internet_kill_switch_wizard";
                break;
            case ThreatProtectionWizardViewModel:
                tabName = "tp_wizard";
                break;
            case DarkWebMonitorWizardViewModel:
                tabName = "dwm_wizard";
                break;
            case MFAWizardViewModel:
                tabName = "mfa_wizard";
                break;

        }

        _analytics.ButtonClicked(tabName,itemName);
    }
}
