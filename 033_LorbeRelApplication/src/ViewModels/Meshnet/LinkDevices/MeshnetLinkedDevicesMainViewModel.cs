using System;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Extensions;
using static BrareVan.Infrastructure.Logging.Extensions.LoggerExtensions;

namespace LorbeRel.Application.ViewModels.Meshnet.LinkDevices;

/// <summary>
/// The root viewmodel for displaying devices, invited and invited by.
/// </summary>
public class MeshnetLinkedDevicesMainViewModel : Screen, IBreadcrumb
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<MeshnetLinkedDevicesMainViewModel> _logger;
    private IBreadcrumb _parentCrumb;

    /// <summary>
    /// The container containing both lists.
    /// </summary>
    public MeshnetLinkedDevicesTabContainerViewModel LinkedDevicesTabContainer { get; }

    /// <inheritdoc />
    public IBreadcrumb ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            // Skips the change notification when the same crumb is assigned again, so bound
            // navigation does not refresh for nothing.
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets and sets the title for the breadcrumb.
    /// </summary>
    public string Title
    {
        // The title always comes from the localized resource key, so it follows the current
        // language and has no backing field.
        get => TranslationKeys.LinkedDevicesTitle.GetEnumValue();
        set
        {
            // The setter stores nothing; a differing value only raises a change notification so
            // bindings read the localized title again.
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetLinkedDevicesMainViewModel" /> class.
    /// </summary>
    /// <param name="linkedDevicesTabContainer">Container with both tabs.</param>
    /// <param name="eventFacade">Publish events to the front end.</param>
    public MeshnetLinkedDevicesMainViewModel(
        MeshnetLinkedDevicesTabContainerViewModel linkedDevicesTabContainer,
        IEventFacade eventFacade,
        ILogger<MeshnetLinkedDevicesMainViewModel> logger)
    {
        LinkedDevicesTabContainer = linkedDevicesTabContainer;
        // ConductWith ties the tab container's activation, deactivation and closing to this
        // screen, so the tabs start and stop together with the page that hosts them.
        LinkedDevicesTabContainer.ConductWith(this);

        _eventFacade = eventFacade;
        _logger = logger;
    }

    /// <summary>
    /// Open the invite modal.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task InviteDevice()
    {
        // The click is logged before anything is published, so it is recorded even if one of the
        // publishes below fails.
        _logger.LogUserJourneyEvent("MeshnetInviteDevicesClicked");

        // The analytics event is awaited before the modal request, so a failed publish here stops
        // the invite modal from opening.
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.CTA, "send_invitation", "link_devices_screen"));
        await _eventFacade.PublishAsync<ShowMeshnetInviteModal>();
    }

    /// <summary>
    /// Open the learn more popup.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task OpenLearnMorePopup()
    {
        _logger.LogUserJourneyEvent("LinkYourOwnDeviceLearnMoreClicked");

        await _eventFacade.PublishAsync<ShowMeshnetInviteLearnMoreModal>();
    }
}
