/*
 * Dialog view model for the traffic-routing disclaimer. Its one action logs a user-journey event
 * and then awaits the documentation handler, which opens the page explaining traffic routing.
 * MeshnetTrafficRoutingValidator creates it directly and shows it as a confirmation dialog.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.Meshnet.TrafficRouting;

public class MeshnetTrafficRoutingDisclaimerViewModel : BaseMessageBoxViewModel
{
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetTrafficRoutingDisclaimerViewModel> _logger;

    public MeshnetTrafficRoutingDisclaimerViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetTrafficRoutingDisclaimerViewModel> logger)
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
    }

    public async Task OpenWhatTrafficRoutingPage()
    {
        _logger.LogUserJourneyEvent("TrafficRoutingDisclaimerLearnMoreClicked");
        await _documentationUrlsHandler.OpenWhatTrafficRoutingPage();
    }
}
