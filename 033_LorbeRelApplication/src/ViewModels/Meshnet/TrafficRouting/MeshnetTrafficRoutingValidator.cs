/*
 * Gates the start of Meshnet traffic routing behind a one-time disclaimer. CanStartTrafficRouting
 * returns true at once when the settings record the disclaimer as shown. Otherwise it shows the
 * disclaimer dialog, publishes which choice was made, and records acceptance so the dialog is not
 * shown again.
 */
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet.TrafficRouting;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;
using IMeshnetTrafficRoutingValidator = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetTrafficRoutingValidator;

namespace LorbeRel.Application.ViewModels.Meshnet.TrafficRouting;

public class MeshnetTrafficRoutingValidator : IMeshnetTrafficRoutingValidator
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly IEventFacade _eventFacade;

    public MeshnetTrafficRoutingValidator(
        IAppSettingsManager appSettingsManager,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        IEventFacade eventFacade)
    {
        _appSettingsManager = appSettingsManager;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _eventFacade = eventFacade;
    }

    public async Task<bool> CanStartTrafficRouting()
    {
        if (_appSettingsManager.Get().MeshnetTrafficRoutingDisclaimerShown)
        {
            return true;
        }

        var dialogResult = await _dialogService
            .ShowCustomConfirmationDialog(new MeshnetTrafficRoutingDisclaimerViewModel(_documentationUrlsHandler, _eventFacade));

        // Any result other than Accept counts as refusal. The flag stays unset, so the dialog
        // appears again on the next attempt.
        if (dialogResult != ConfirmationDialogResult.Accept)
        {
            _eventFacade.Publish(new TrafficRoutingDisclaimerClickedCancel()).SafeIgnore();

            return false;
        }

        _eventFacade.Publish(new TrafficRoutingDisclaimerClickedContinue()).SafeIgnore();

        // The flag is saved only after acceptance and after the continue event is published. An
        // exception from Save propagates instead of the method returning true.
        _appSettingsManager.Save(settings =>
        {
            settings.MeshnetTrafficRoutingDisclaimerShown = true;
        });

        return true;
    }
}
