using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using System.Threading.Tasks;
using static BrareVan.Infrastructure.Logging.Extensions.LoggerExtensions;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals;

/// <summary>
/// Modal asking where the propmt to open the browser.
/// </summary>
public class MeshnetLearnMoreModalViewModel : Screen
{
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetLearnMoreModalViewModel> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetLearnMoreModalViewModel" /> class.
    /// </summary>
    public MeshnetLearnMoreModalViewModel(
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetLearnMoreModalViewModel> logger)
    {
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
    }

    /// <summary>
    /// Learn more about inviting.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task OpenLearnMorePage()
    {
        // The click is logged before the page opens, so it is recorded even if opening the
        // documentation page fails.
        _logger.LogUserJourneyEvent("LinkedDeviceLearnMoreHyperlinkClicked");
        await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
    }

    /// <summary>
    /// Closes the learn more modal.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task Close()
    {
        _logger.LogUserJourneyEvent("LinkYourOwnDevicePopUpCloseClicked");
        // TryCloseAsync asks this screen's conductor to close it, so the modal can still stay open
        // if closing is not allowed.
        await TryCloseAsync();
    }
}
