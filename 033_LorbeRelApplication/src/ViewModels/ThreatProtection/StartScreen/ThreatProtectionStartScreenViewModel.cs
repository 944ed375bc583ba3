/*
 * The threat protection start screen owns the web, files and vulnerability feature screens and
 * sets itself as their parent breadcrumb. It also ties the cards and report-a-problem view models
 * to its own activation. Its title comes from the translations on every read and is refreshed when
 * the language changes.
 */
using System;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.ThreatProtection.Cards;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.VulnerabilityDetection;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.ThreatProtection.StartScreen;

public class ThreatProtectionStartScreenViewModel : Screen, IBreadcrumb
{
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ITranslationProvider _translationProvider;
    private IBreadcrumb? _parentCrumb;

    public ThreatProtectionWebScreenViewModel WebScreen { get; }
    public ThreatProtectionFilesScreenViewModel FilesScreen { get; }
    public ThreatProtectionVulnerabilityScreenViewModel VulnerabilityScreen { get; }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            // Notification fires only when the new parent differs under Equals.
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    public string Title
    {
        // There is no backing field: the getter reads the translation anew each time.
        get => TranslationKeys.ThreatProtectionTranslationKey.GetValue();
        set
        {
            // The setter stores nothing; it only raises a notification when the given value
            // differs from the current translation, and the getter still returns the translation.
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    public ThreatProtectionCardsViewModel ThreatProtectionCards { get; }

    public ThreatProtectionReportAProblemViewModel ThreatProtectionReportAProblem { get; }

    public ThreatProtectionStartScreenViewModel(
        IThreatProtectionAnalytics analytics,
        ITranslationProvider translationProvider,
        ThreatProtectionCardsViewModel threatProtectionCards,
        ThreatProtectionReportAProblemViewModel threatProtectionReportAProblem,
        ThreatProtectionWebScreenViewModel webScreen,
        ThreatProtectionFilesScreenViewModel filesScreen,
        ThreatProtectionVulnerabilityScreenViewModel vulnerabilityScreen)
    {
        _analytics = analytics;
        _translationProvider = translationProvider;
        // The handler only renews Title; Dispose removes this subscription.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        WebScreen = webScreen;
        FilesScreen = filesScreen;
        VulnerabilityScreen = vulnerabilityScreen;

        // Each feature screen points back here, so its breadcrumb trail leads to this screen.
        WebScreen.ParentCrumb = this;
        FilesScreen.ParentCrumb = this;
        VulnerabilityScreen.ParentCrumb = this;

        ThreatProtectionCards = threatProtectionCards;
        ThreatProtectionReportAProblem = threatProtectionReportAProblem;

        // ConductWith makes the cards and report view models activate, deactivate and close
        // together with this screen.
        ThreatProtectionCards.ConductWith(this);
        ThreatProtectionReportAProblem.ConductWith(this);
    }

    protected override async System.Threading.Tasks.Task OnActivateAsync(System.Threading.CancellationToken token)
    {
        await base.OnActivateAsync(token);
        // Records that the dashboard was shown on every activation, passing an empty first
        // argument.
        _analytics.TabOrScreenShowed(string.Empty, "threat_protection_dashboard");
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Raising a Title change makes bindings re-read the getter, which then returns the text
        // for the new language.
        NotifyOfPropertyChange(nameof(Title));
    }

    public void Dispose()
    {
        // Removes the language-change subscription added in the constructor.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
