/*
 * Shows the dark web monitor feature as deprecated, built on a shared deprecation view model that
 * receives the update checker, event facade and translation provider. It adds breadcrumb support,
 * the dark web monitor title and a subheader for this feature that is read again when the language
 * changes. The learn-more and update actions each publish an interaction event first, then hand
 * off to the manager or to the base update.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Updates;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor;

public class DeprecatedViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
{
    private readonly IEventFacade _eventFacade;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private IBreadcrumb? _parentCrumb;

    public DeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IDarkWebMonitorManager darkWebMonitorManager)
        : base(appUpdateChecker, eventFacade, translationProvider)
    {
        _eventFacade = eventFacade;
        _darkWebMonitorManager = darkWebMonitorManager;
    }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        get => TranslationKeys.SettingsPageDarkWebMonitorTitle.GetValue();
        set
        {
            // Title is computed from a translation key and never stored, so setting a differing
            // value only raises a change notification.
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Title));
        }
    }

    /// <summary>
    /// Supplies the subheader text for this feature in place of the base class's text.
    /// </summary>
    protected override string InitialSubHeaderText => TranslationKeys.DeprecatedDarkWebMonitorSubheader.GetValue();
    protected override void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Re-reads the same key so the subheader follows the newly chosen language.
        SubHeaderText = TranslationKeys.DeprecatedDarkWebMonitorSubheader.GetValue();
    }

    public async Task OnLearnMoreClicked()
    {
        // Published fire-and-forget before the awaited call, so the click is recorded even if
        // opening the information fails.
        _eventFacade.PublishAndForget(new LearnMoreClicked());
        await _darkWebMonitorManager.OpenDarkWebMonitorMoreInfo();
    }

    public override async Task UpdateApplication()
    {
        // The click event goes out before the base update runs, so it is recorded even if the
        // update throws.
        _eventFacade.PublishAndForget(new InstallUpdateClicked());
        await base.UpdateApplication();
    }
}
