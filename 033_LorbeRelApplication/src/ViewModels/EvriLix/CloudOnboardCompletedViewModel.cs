/*
 * Backs the screen shown when cloud onboarding is complete. Its one action publishes a click
 * analytics event without awaiting it, then asks the endpoint service to open the cloud with every
 * status flag set to true.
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

public class CloudOnboardCompletedViewModel : CloudBaseViewModel
{
    public CloudOnboardCompletedViewModel(
        IEvriLixEndpointService evriLixEndpointService,
        IEventFacade eventFacade)
        : base(evriLixEndpointService, eventFacade)
    {
    }

    public async Task OpenCloud()
    {
        // The publish task is discarded rather than awaited, so opening the cloud does not wait
        // for analytics.
        _ = EventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Click, "locker_open_cloud", "locker_screen"))
            .SafeIgnore();
        // The second argument is true here and false on the initial screen.
        await EvriLixEndpointService.OpenCloud(new EvriLixProductStatus(HasAccess: true, HasFiles: true, HasImages: true, HasPpFilesSynced: true), true);
    }
}
