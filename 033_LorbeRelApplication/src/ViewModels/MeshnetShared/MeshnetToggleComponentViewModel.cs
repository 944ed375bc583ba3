/*
 * Backs the Meshnet on/off toggle and the disable action. State holds the value from the last
 * MeshnetStateEvent, and ToggleMeshnet uses it to choose between starting and stopping Meshnet. An
 * EnableMeshnet message starts Meshnet only when State is Off. Disabling first asks the user to
 * confirm in a yes/no dialog, then calls the repository to disable the feature. Only if that call
 * succeeds does it publish the API-disable and key-cleanup messages. Analytics events and
 * user-journey log entries record each choice along the way.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Resources;
using EventName = LorbeRel.Application.ViewModels.Meshnet.MeshnetUserJourney;

namespace LorbeRel.Application.ViewModels.MeshnetShared;

public class MeshnetToggleComponentViewModel : Screen, ISubscribedEventHandler<EnableMeshnet>, ISubscribedEventHandler<MeshnetStateEvent>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly ILogger<MeshnetToggleComponentViewModel> _logger;

    /// <summary>
    /// Within this class, only Handle(MeshnetStateEvent) writes this field, through the public
    /// setter. ToggleMeshnet reads it to choose its branch.
    /// </summary>
    private MeshnetState _state;
    private TranslationKeys _subtitle;

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetToggleComponentViewModel"/> class.
    /// </summary>
    public MeshnetToggleComponentViewModel(
        IEventFacade eventFacade,
        IMeshnetStateController meshnetStateController,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        ICommandFactory commandFactory,
        ILogger<MeshnetToggleComponentViewModel> logger)
    {
        _meshnetStateController = meshnetStateController;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _logger = logger;
        _eventFacade = eventFacade;

        // Task.Run moves the command work off the calling thread. The same token goes to Task.Run
        // and to the method, so cancelling before the work starts skips it entirely.
        ToggleMeshnetCommand = commandFactory.Create(nameof(ToggleMeshnetCommand), (ct) => Task.Run(() => ToggleMeshnet(ct), ct));
        DisableMeshnetCommand = commandFactory.Create(nameof(DisableMeshnetCommand), (ct) => Task.Run(() => DisableMeshnet(ct), ct));
    }

    /// <summary>
    /// Gets or sets mehshnet state
    /// </summary>
    public MeshnetState State
    {
        get => _state;
        set
        {
            // Setting the same state again returns early, so no property-change notification is
            // raised.
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets meshnet subtitle
    /// </summary>
    public TranslationKeys Subtitle
    {
        get => _subtitle;
        set
        {
            if (_subtitle == value)
            {
                return;
            }

            _subtitle = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets toggle meshnet command
    /// </summary>
    public IAsyncRelayCommand ToggleMeshnetCommand { get; }

    /// <summary>
    /// Gets disable  meshnet command
    /// </summary>
    public IAsyncRelayCommand DisableMeshnetCommand { get; }

    /// <inheritdoc/>
    public Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        // The handler only records the state. Starting and stopping happen elsewhere, and this
        // message is how the view learns the result.
        State = message.State;
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public async Task Handle(EnableMeshnet message, CancellationToken cancellationToken)
    {
        // Any state other than Off is ignored, so an enable request never turns Meshnet off the
        // way a toggle would.
        if (State == MeshnetState.Off)
        {
            await ToggleMeshnet(cancellationToken);
        }
    }

    /// <summary>
    /// Toggle meshnet on or off
    /// </summary>
    public async Task ToggleMeshnet(CancellationToken ct)
    {
        // Only Off and On are handled. Any other state value falls through with no effect, so a
        // toggle while in another state does nothing.
        switch (State)
        {
            case MeshnetState.Off:
                // When the parent is FileSharingOffViewModel, both the analytics event and Start
                // receive "file_sharing_view"; from any other parent they receive
                // "meshnet_screen".
                var viewState = Parent is FileSharingOffViewModel ? "file_sharing_view" : "meshnet_screen";
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TrackToggle, "on", viewState), ct);
                _logger.LogUserJourneyEvent(nameof(EventName.MeshnetToggledOn));
                // State is not changed here. It moves to the new value only when a
                // MeshnetStateEvent arrives.
                await _meshnetStateController.Start(true, viewState);
                break;

            case MeshnetState.On:
                _logger.LogUserJourneyEvent(nameof(EventName.MeshnetToggledOff));
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TrackToggle, "off", "meshnet_screen"), ct);
                // The stop reason "Toggled off by user" is passed to the controller.
                await _meshnetStateController.Stop("Toggled off by user", true);
                break;
        }
    }

    /// <summary>
    /// Disable meshnet
    /// </summary>
    public async Task DisableMeshnet(CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(nameof(EventName.DeactivateMeshnetClicked));
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TrackButton, "disable_meshnet", "meshnet_screen"), ct);
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Dialog, "disable_meshnet_prompt", "meshnet_screen"), ct);
        // True means the user picked the primary action, which is the disable button. Any other
        // result takes the cancel branch.
        if (await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.meshnet_disable_message_title.GetEnumValue(),
            TranslationKeys.meshnet_disable_message_description.GetEnumValue(),
            TranslationKeys.meshnet_disable_message_primary_action_label.GetEnumValue(),
            TranslationKeys.meshnet_disable_message_secondary_action_label.GetEnumValue()))
        {
            _logger.LogUserJourneyEvent(nameof(EventName.DeactivateMeshnetRemoveDeviceClicked));
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TrackButton, "disable_for_device", "disable_meshnet_prompt"), ct);
            // The feature is disabled only after the user confirms. The analytics for that click
            // are published first.
            var response = await _meshnetDeviceRepository.DisableMeshnetFeature();
            // When the call fails, nothing more is published and no message is shown from here.
            if (response.Success)
            {
                // The API-disable message is published first, then the key-cleanup message.
                // Neither is awaited.
                _eventFacade.PublishAndForget(new MeshnetDisableFromApi(), ct);
                _eventFacade.PublishAndForget(new MeshnetCleanupKeysNeeded(), ct);
            }
        }
        else
        {
            // Cancelling only records the choice, and Meshnet stays as it was.
            _logger.LogUserJourneyEvent(nameof(EventName.DeactivateMeshnetCancelClicked));
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TrackButton, "keep_enabled", "disable_meshnet_prompt"), ct);
        }
    }
}
