/*
 * Backs a view that offers an application update in place of the feature. Both exposed commands
 * run UpdateApplication, which writes a user-journey log event and then hands over to the base
 * class's update flow. The sub-header text is read from one translation key when the view model
 * starts and read again each time the language-change handler runs.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Localization.Extensions;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Interfaces;
using System.Threading.Tasks;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor;

public class DeprecatedViewModel : BaseFeatureDeprecatedViewModel
{
    private const string UpdateUserJourneyEventName = "InstallUpdateClicked";
    private readonly ILogger<DeprecatedViewModel> _logger;

    public DeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        ICommandFactory commandFactory,
        ILogger<DeprecatedViewModel> logger) : base(appUpdateChecker, eventFacade, translationProvider)
    {
        _logger = logger;
        // Both commands discard the command argument and share one action, so binding either of
        // them produces the same logged update.
        UpdateApplicationCommand = commandFactory.Create(nameof(UpdateApplication), _ => UpdateApplication());
        ExecuteUserActionCommand = commandFactory.Create("ExecuteUserAction", _ => UpdateApplication());
    }

    protected override string InitialSubHeaderText => TranslationKeys.UpdateLorbeRelDescription.GetEnumValue();

    /// <summary>
    /// Re-reading the key here lets the sub-header follow a language switch after construction.
    /// </summary>
    protected override void HandleLanguageChanged(object sender, EventArgs e)
        => SubHeaderText = TranslationKeys.UpdateLorbeRelDescription.GetEnumValue();

    public IAsyncRelayCommand UpdateApplicationCommand { get; }
    public IAsyncRelayCommand ExecuteUserActionCommand { get; }

    public override async Task UpdateApplication()
    {
        // Logging happens before the base update is awaited, so the click is recorded even when
        // the update fails or throws.
        _logger.LogUserJourneyEvent(UpdateUserJourneyEventName);
        await base.UpdateApplication();
    }
}
