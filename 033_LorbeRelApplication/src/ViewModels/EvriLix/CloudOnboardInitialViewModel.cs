/*
 * Backs the first cloud onboarding screen. Opening the cloud publishes a click analytics event
 * without awaiting it, then calls the endpoint service with a status that has no access and no
 * images.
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

public class CloudOnboardInitialViewModel : CloudBaseViewModel
{
    public CloudOnboardInitialViewModel(
        IEvriLixEndpointService evriLixEndpointService,
        IEventFacade eventFacade)
        : base(evriLixEndpointService, eventFacade)
    {
    }

    public async Task OpenCloud()
    {
        _ = EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Click, "locker_open_cloud", "locker_screen"))
            .SafeIgnore();
        // Unlike the completed screen, HasAccess and HasImages are false here and the extra
        // argument is false.
        await EvriLixEndpointService.OpenCloud(new EvriLixProductStatus(HasAccess: false, HasFiles: true, HasImages: false, HasPpFilesSynced: true), false);
    }
}
