/*
 * View model for the Meshnet card shown while the feature is deprecated and needs an app update.
 * It extends the base deprecation view model with breadcrumb navigation properties and an
 * analytics event that is published before the base update runs. It also synchronizes the Meshnet
 * state each time the screen activates. The sub-header comes from the title-card key, both at
 * first display and after a language change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Application.ViewModels.MeshnetShared;

public class MeshnetDeprecatedComponentViewModel : BaseFeatureDeprecatedViewModel, IBreadcrumb
{
    private IBreadcrumb _parentCrumb;
    /// <summary>
    /// The title is translated once, when the field is initialized. Unlike the sub-header, it is
    /// not refreshed when the language changes.
    /// </summary>
    private string _title = TranslationKeys.meshnet_title.GetEnumValue();
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IEventFacade _eventFacade;

    public MeshnetDeprecatedComponentViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade,
        ITranslationProvider translationProvider, IMeshnetStateController meshnetStateController)
        : base(appUpdateChecker, eventFacade, translationProvider)
    {
        _eventFacade = eventFacade;
        _meshnetStateController = meshnetStateController;
    }

    public IBreadcrumb ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            // Reassigning an equal crumb returns early, so no change notification is raised.
            if (Equals(_parentCrumb, value))
                return;

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            // Ordinal comparison means a title that differs only in case still counts as a change
            // and raises a notification.
            if (string.Equals(_title, value, StringComparison.Ordinal))
                return;

            _title = value;
            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public override async Task UpdateApplication()
    {
        // The publish is passed to SafeIgnore instead of being awaited, so the base update starts
        // without waiting for the analytics event.
        _eventFacade.Publish(new AnalyticsEvent(global::LorbeRel.Core.Enums.UIAnalyticItemType.TrackButton, "update_now", "meshnet_needs_update")).SafeIgnore();
        await base.UpdateApplication();
    }

    protected override string InitialSubHeaderText => TranslationKeys.meshnet_title_card.GetEnumValue();

    protected override void HandleLanguageChanged(object sender, EventArgs e)
    {
        // The text is read again from the translation key so that it follows the newly selected
        // language.
        SubHeaderText = TranslationKeys.meshnet_title_card.GetEnumValue();
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Synchronize(true) is awaited on every activation, so activation does not finish until
        // the controller has synchronized.
        await _meshnetStateController.Synchronize(true);
    }
}
