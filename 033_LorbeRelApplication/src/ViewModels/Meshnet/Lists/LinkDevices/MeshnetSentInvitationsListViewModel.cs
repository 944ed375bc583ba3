/*
 * Backs the sent-invitations tab of the Meshnet link-devices screen, with the same list, badge and
 * tab-label handling as the received tab plus a cancel action. Handle rebuilds SentInviteModels
 * from the linked-devices service's SentInvites on each MeshnetUpdateInvitations message and
 * recomputes the badge, while the collection's change events drive IsListEmpty.
 * CancelInviteCommand, built by the command factory, runs CancelInvite. That method asks the user
 * to confirm, calls the Meshnet invites service with the invitation token, and checks the returned
 * status through the error informer. Only on success does it publish a request to refresh the
 * invitation lists.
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
using LorbeRel.Application.Commands;
using static LorbeRel.Application.Localization.Extensions.TranslationExtensions;
using LorbeRel.Application.Localization.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Application.UIServices.Meshnet.LinkedDevices;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Shared;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using static LorbeRel.Resources.TranslationKeys;
using TranslationExtensions = LorbeRel.Application.Localization.Extensions.TranslationExtensions;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;

public class MeshnetSentInvitationsListViewModel : Caliburn.Micro.Screen, ITabItemWithNumberBadge, IUiEventHandler<MeshnetUpdateInvitations>, INotificationHandler<MeshnetUpdateInvitations>, IDisposable
{
    public string AutomationId => "MeshnetSentInvitesTab";

    /// <summary>
    /// The getter translates the key on each read, and the setter stores nothing: it only raises a
    /// notification when the given text differs from that translation.
    /// </summary>
    public string Name
    {
        get => TranslationExtensions.GetEnumValue(Meshnet_Sent);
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

    /// <summary>
    /// True at start to match the empty collection, and only InviteModelsOnCollectionChanged
    /// changes it afterwards.
    /// </summary>
    private bool isListEmpty = true;
    public bool IsListEmpty
    {
        get => isListEmpty;
        set
        {
            if (isListEmpty == value)
            {
                return;
            }

            isListEmpty = value;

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

    public ObservableCollection<MeshnetInvitation> SentInviteModels { get; } = new();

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

    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly ITranslationProvider _translationProvider;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetErrorInformer _meshnetErrorInformer;
    private readonly IEventFacade _eventFacade;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<MeshnetSentInvitationsListViewModel> _logger;

    /// <summary>
    /// The command parameter is the invitation to cancel, and it is handed straight to CancelInvite
    /// together with the command's cancellation token.
    /// </summary>
    public IAsyncRelayCommand CancelInviteCommand { get; }

    public MeshnetSentInvitationsListViewModel(
        IMeshnetServiceInvites meshnetServiceInvites,
        ITranslationProvider translationProvider,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetErrorInformer meshnetErrorInformer,
        IEventFacade eventFacade,
        ILinkedDevicesService linkedDevicesService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetSentInvitationsListViewModel> logger)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _translationProvider = translationProvider;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetErrorInformer = meshnetErrorInformer;
        _eventFacade = eventFacade;
        _linkedDevicesService = linkedDevicesService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _commandFactory = commandFactory;
        _logger = logger;

        // Subscribed before any items exist, so every Clear and add made by Handle updates
        // IsListEmpty.
        SentInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // Computed while the collection is still empty, so the badge starts at 0 and hidden.
        BadgeValue = SentInvitesCount;
        HideBadge = BadgeValue == 0;

        // Created after every dependency field is assigned, because CancelInvite reads those
        // fields whenever the command runs.
        CancelInviteCommand = _commandFactory.Create<MeshnetInvitation>("CancelInviteCommand", CancelInvite);
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    public async Task OpenLinkingExternalDevicesPage()
    {
        _logger.LogUserJourneyEvent("SentInvitationLinkExternalDeviceHyperlinkClicked");

        await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
    }

    /// <summary>
    /// Runs the cancel flow in a fixed order: first a popup analytics event, then a yes/no dialog
    /// whose confirm button carries the cancel label and whose other button carries the keep label.
    /// Declining records the keep analytics and journey event, then stops with nothing changed.
    /// Confirming records the cancel analytics before the service call, so that event is sent even
    /// if the cancellation later fails.
    /// </summary>
    public async Task CancelInvite(MeshnetInvitation model, CancellationToken ct)
    {
        _logger.LogUserJourneyEvent("SentInvitationCancelClicked");

        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Popup, "cancel_invitation_prompt", "link_devices_screen"), ct);

        if (!await _messageBoxesHandler.ShowYesNoDialog(
            TranslationExtensions.GetEnumValue(Meshnet_CancelInvitationPrompt),
            TranslationExtensions.GetEnumValue(Meshnet_CancelInvitationPrompt_Message),
            TranslationExtensions.GetEnumValue(Meshnet_CancelInvitationButton),
            TranslationExtensions.GetEnumValue(CommonKeepButton)))
        {
            await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "keep_invitation", "cancel_invitation_prompt"), ct);

            _logger.LogUserJourneyEvent("MeshnetCancelInvitationKeepButtonClicked");

            return;
        }

        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel_invitation", "cancel_invitation_prompt"), ct);

        _logger.LogUserJourneyEvent("MeshnetCancelInvitationButtonClicked");

        // The service identifies the invitation only by its Token.
        var status = await _meshnetServiceInvites.CancelInvite(model.Token);

        // The informer is given the message-popup error type together with the status, and a false
        // result ends the flow without any refresh.
        if (!_meshnetErrorInformer.ValidateIfSuccess(status, MeshnetErrorType.MessagePopup))
        {
            return;
        }

        // The local list is not edited here; SentInviteModels only changes the next time Handle
        // runs.
        await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList(), ct);
    }

    /// <summary>
    /// Does the same clear-and-reload as the received tab, but from SentInvites. For example, with
    /// 2 sent invites BadgeValue becomes 2 and HideBadge false. The loading flag goes true and back
    /// to false within this synchronous call.
    /// </summary>
    public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
    {
        IsListLoading = true;

        SentInviteModels.Clear();
        SentInviteModels.AddRange(_linkedDevicesService.SentInvites);

        BadgeValue = SentInvitesCount;
        HideBadge = BadgeValue == 0;

        IsListLoading = false;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Fires for the Reset raised by Clear and for later additions, so the empty flag follows the
    /// count.
    /// </summary>
    private void InviteModelsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        IsListEmpty = SentInviteModels.Count == 0;
    }

    private int SentInvitesCount => SentInviteModels.Count;

    /// <summary>
    /// Re-raising Name makes bindings re-read the translated getter after a language switch.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs? e)
    {
        NotifyOfPropertyChange(() => Name);
    }
}
