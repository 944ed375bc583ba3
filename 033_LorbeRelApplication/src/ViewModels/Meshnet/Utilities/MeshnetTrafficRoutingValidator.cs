/*
 * Decides whether traffic routing may start by asking for the disclaimer to be accepted once. If
 * the saved settings show it was already accepted, the method returns true at once. Otherwise it
 * shows the disclaimer as a confirmation dialog, and only on Accept does it save the flag and
 * return true. Any other result returns false and leaves the flag unset, so the dialog appears
 * again on the next attempt.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.TrafficRouting;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

namespace LorbeRel.Application.ViewModels.Meshnet.Utilities;

public class MeshnetTrafficRoutingValidator : IMeshnetTrafficRoutingValidator
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IDialogService _dialogService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    /// <summary>
    /// Kept so that each disclaimer dialog can get its own typed logger.
    /// </summary>
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<MeshnetTrafficRoutingValidator> _logger;

    public MeshnetTrafficRoutingValidator(
        IAppSettingsManager appSettingsManager,
        IDialogService dialogService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILoggerFactory loggerFactory)
    {
        _appSettingsManager = appSettingsManager;
        _dialogService = dialogService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = loggerFactory.CreateLogger<MeshnetTrafficRoutingValidator>();
        _loggerFactory = loggerFactory;
    }

    public async Task<bool> CanStartTrafficRouting()
    {
        if (_appSettingsManager.Get().MeshnetTrafficRoutingDisclaimerShown)
        {
            return true;
        }

        // A new view model is created for each prompt rather than taken from the container.
        var disclaimerViewModel = new MeshnetTrafficRoutingDisclaimerViewModel(
            _documentationUrlsHandler,
            _loggerFactory.CreateLogger<MeshnetTrafficRoutingDisclaimerViewModel>());
        var confirmationDialogResult = await _dialogService.ShowCustomConfirmationDialog(disclaimerViewModel);

        // Each result other than Accept, including a dismissed dialog, is treated as a refusal.
        if (confirmationDialogResult != ConfirmationDialogResult.Accept)
        {
            _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerClickedCancel");
            return false;
        }

        _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerClickedContinue");
        // Saved only after acceptance, so later calls return true without showing the dialog.
        _appSettingsManager.Save((SettingsDto settings) => settings.MeshnetTrafficRoutingDisclaimerShown = true);

        return true;
    }
}
