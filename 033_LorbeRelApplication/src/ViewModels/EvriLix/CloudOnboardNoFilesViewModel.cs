/*
 * Backs the onboarding screen for users who have cloud access but no images. It has two actions,
 * adding files and opening the cloud, and each one publishes its own click analytics event without
 * awaiting it before calling the endpoint service.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;
using LorbeRel.Application.Services.EvriLix;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.EvriLix;

public class CloudOnboardNoFilesViewModel : CloudBaseViewModel
{
    public CloudOnboardNoFilesViewModel(
        IEvriLixEndpointService evriLixEndpointService,
        IEventFacade eventFacade)
        : base(evriLixEndpointService, eventFacade)
    {
    }

    public async Task AddFiles()
    {
        _ = EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Click, "locker_add_files", "locker_screen"))
            .SafeIgnore();
        // The status here matches the one OpenCloud sends: access true, files true, images false.
        await EvriLixEndpointService.AddFiles(new EvriLixProductStatus(HasAccess: true, HasFiles: true, HasImages: false, HasPpFilesSynced: true));
    }

    public async Task OpenCloud()
    {
        _ = EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Click, "locker_open_cloud", "locker_screen"))
            .SafeIgnore();
        // The same status as AddFiles, with the extra argument true, as on the completed screen.
        await EvriLixEndpointService.OpenCloud(new EvriLixProductStatus(HasAccess: true, HasFiles: true, HasImages: false, HasPpFilesSynced: true), true);
    }
}
