/*
 * Screen that MeshnetViewModel shows when the feature is off. Its LearnMore action publishes a
 * click event without awaiting it and then opens the how-to-share-files documentation page.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.Meshnet;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.DashboardOld.Meshnet;

public class FeatureListViewModel: Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;

    public FeatureListViewModel(
        IEventFacade eventFacade,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler)
    {
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
    }

    public async Task LearnMore()
    {
        // The event publish is not awaited, so the documentation page opens without waiting for
        // the event to be delivered.
        _eventFacade.Publish(new DashboardsMeshnetLearnMoreClicked()).SafeIgnore();
        await _documentationUrlsHandler.OpenHowToShareFilePage();
    }
}
