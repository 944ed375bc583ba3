/*
 * Backs the received-invitations tab of the Meshnet link-devices screen. It holds the invitations
 * in an observable collection and exposes the tab's label and badge properties. Each
 * MeshnetUpdateInvitations message that reaches Handle rebuilds the list from the linked-devices
 * service's ReceivedInvites and recomputes the badge count, while the collection's own change
 * events keep IsReceivedListEmpty in step. The tab title is translated on every read, and a
 * language-change subscription made in the constructor and removed in Dispose re-raises its
 * notification. Responding to an invitation publishes an event that asks for the accept modal.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using MediatR;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging;
using LorbeRel.Application.Localization.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.UIServices.Meshnet.LinkedDevices;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Shared;
using static LorbeRel.Resources.TranslationKeys;
using EnumExtensions = LorbeRel.Application.Localization.Extensions.TranslationExtensions;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;

public class MeshnetReceivedInvitationsListViewModel : Caliburn.Micro.Screen, IUiEventHandler<MeshnetUpdateInvitations>, ITabItemWithNumberBadge, INotificationHandler<MeshnetUpdateInvitations>, IDisposable
{
    public string AutomationId => "MeshnetReceivedInvitesTab";

    /// <summary>
    /// Name has no backing field. The getter translates the key on every read, and the setter
    /// stores nothing: it only raises a change notification when the given text differs from the
    /// current translation.
    /// </summary>
    public string Name
    {
        get => EnumExtensions.GetEnumValue(Meshnet_Received);
        set
        {
            if (string.Equals(Name, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    private bool showIcon;
    public bool ShowIcon
    {
        get => showIcon;
        set
        {
            if (showIcon == value)
            {
                return;
            }

            showIcon = value;

            NotifyOfPropertyChange();
        }
    }

    private IconTypes iconType;
    public IconTypes IconType
    {
        get => iconType;
        set
        {
            if (iconType == value)
            {
                return;
            }

            iconType = value;

            NotifyOfPropertyChange();
        }
    }

    private string toolTipText = string.Empty;
    public string ToolTipText
    {
        get => toolTipText;
        set
        {
            if (string.Equals(toolTipText, value, StringComparison.Ordinal))
            {
                return;
            }

            toolTipText = value;

            NotifyOfPropertyChange();
        }
    }

    private Melranex.UI.Controls.Controls.State badgeState = Melranex.UI.Controls.Controls.State.Default;
    public Melranex.UI.Controls.Controls.State BadgeState
    {
        get => badgeState;
        set
        {
            if (badgeState == value)
            {
                return;
            }

            badgeState = value;
            NotifyOfPropertyChange();
        }
    }

    private bool badgeIsHidden;
    public bool BadgeIsHidden
    {
        get => badgeIsHidden;
        set
        {
            if (badgeIsHidden == value)
            {
                return;
            }

            badgeIsHidden = value;
            NotifyOfPropertyChange();
        }
    }

    public ObservableCollection<MeshnetInvitation> ReceivedInviteModels { get; } = new();

    private int badgeValue;
    public int BadgeValue
    {
        get => badgeValue;
        set
        {
            if (badgeValue == value)
            {
                return;
            }

            badgeValue = value;
            NotifyOfPropertyChange();
        }
    }

    private bool hideBadge;
    public bool HideBadge
    {
        get => hideBadge;
        set
        {
            if (hideBadge == value)
            {
                return;
            }

            hideBadge = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Starts true to match the empty collection, and only the collection-change handler updates it
    /// afterwards.
    /// </summary>
    private bool isReceivedListEmpty = true;
    public bool IsReceivedListEmpty
    {
        get => isReceivedListEmpty;
        set
        {
            if (isReceivedListEmpty == value)
            {
                return;
            }

            isReceivedListEmpty = value;

            NotifyOfPropertyChange();
        }
    }

    private bool isListLoading;
    public bool IsListLoading
    {
        get => isListLoading;
        set
        {
            if (isListLoading == value)
            {
                return;
            }

            isListLoading = value;

            NotifyOfPropertyChange();
        }
    }

    private readonly ITranslationProvider _translationProvider;
    private readonly IEventFacade _eventFacade;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetReceivedInvitationsListViewModel> _logger;

    public MeshnetReceivedInvitationsListViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        ILinkedDevicesService linkedDevicesService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<MeshnetReceivedInvitationsListViewModel> logger)
    {
        _translationProvider = translationProvider;
        _eventFacade = eventFacade;
        _linkedDevicesService = linkedDevicesService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        // Subscribing before any items exist means every later Clear or add made by Handle flows
        // into IsReceivedListEmpty.
        ReceivedInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // The collection is still empty at this point, so the badge starts at 0 and HideBadge at
        // true until the first Handle call.
        BadgeValue = ReceivedInvitesCount;
        HideBadge = BadgeValue == 0;
    }

    public async Task OpenLinkingExternalDevicesPage()
    {
        _logger.LogUserJourneyEvent("ReceivedInvitationLinkExternalDeviceHyperlinkClicked");

        await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// Only the invitation's Email and Token are carried into the modal event, and the list itself
    /// is left unchanged here.
    /// </summary>
    public async Task ViewInvite(MeshnetInvitation model)
    {
        _logger.LogUserJourneyEvent("MeshnetLinkDeviceRespondButtonClicked");

        await _eventFacade.PublishAsync(new ShowMeshnetAcceptInviteModal(model.Email, model.Token));
    }

    /// <summary>
    /// Rebuilds the list from scratch rather than diffing it: Clear empties it, then the service's
    /// current ReceivedInvites are copied in. For example, with 3 invites pending BadgeValue
    /// becomes 3 and HideBadge false, and with none they become 0 and true. The loading flag is set
    /// and cleared within this same synchronous call, and the returned task is already complete.
    /// </summary>
    public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
    {
        IsListLoading = true;

        ReceivedInviteModels.Clear();
        ReceivedInviteModels.AddRange(_linkedDevicesService.ReceivedInvites);

        BadgeValue = ReceivedInvitesCount;
        HideBadge = BadgeValue == 0;

        IsListLoading = false;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs on every change, including the Reset raised by Clear, so the empty flag always follows
    /// the current count.
    /// </summary>
    private void InviteModelsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        IsReceivedListEmpty = ReceivedInviteModels.Count == 0;
    }

    private int ReceivedInvitesCount => ReceivedInviteModels.Count;

    /// <summary>
    /// Name keeps no stored value, so raising its notification makes bindings read the getter again
    /// and pick up the new language.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs? e)
    {
        NotifyOfPropertyChange(() => Name);
    }
}
