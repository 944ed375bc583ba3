/*
 * Hosts the device-invite dialog as a conductor with one active child screen, and owns the shared
 * footer state: primary button text and enablement, secondary button visibility, dialog size and
 * an error info bar. On activation it resets that state, reads the local-network-access flag and
 * activates the invite form with it. Children talk back through event-aggregator messages: error
 * messages fill the info bar, enable messages toggle the primary button, and a success message
 * swaps in a success screen. The handlers receive messages from construction until the first
 * deactivation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.InviteDeviceModal;

public class MeshnetInviteModalContainerViewModel : Conductor<Screen>.Collection.OneActive,
    IHandle<MeshnetInvitationFooterErrorMessage>, IHandle<MeshnetInvitationPrimaryButtonEnableMessage>,
    IHandle<MeshnetInvitationSuccessMessage>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly IThemeManager _themeManager;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;
    private bool _isEnabledPrimaryButton;
    private bool _showErrorInfoBar;
    private string _errorTitle;
    private string _errorBody;
    private bool _isLarge;
    private string _primaryButtonText;
    private bool _showSecondaryButton;

    public bool ShowSecondaryButton
    {
        get { return _showSecondaryButton; }
        set { Set(ref _showSecondaryButton, value);  }
    }

    public string PrimaryButtonText
    {
        get { return _primaryButtonText; }
        set { Set(ref _primaryButtonText, value);  }
    }

    public bool IsLarge
    {
        get { return _isLarge; }
        set { Set(ref _isLarge, value); }
    }

    public string ErrorBody
    {
        get { return _errorBody; }
        set { Set(ref _errorBody, value); }
    }

    public string ErrorTitle
    {
        get { return _errorTitle; }
        set { Set(ref _errorTitle, value); }
    }

    public bool ShowErrorInfoBar
    {
        get { return _showErrorInfoBar; }
        set { Set(ref _showErrorInfoBar, value); }
    }

    public bool IsEnabledPrimaryButton
    {
        get => _isEnabledPrimaryButton;
        set => Set(ref _isEnabledPrimaryButton, value);
    }

    public MeshnetInviteModalContainerViewModel(IMeshnetServiceInvites meshnetServiceInvites,
        IEventFacade eventFacade, IThemeManager themeManager, ISharedFeatureConfig sharedFeatureConfig)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _eventFacade = eventFacade;
        _themeManager = themeManager;
        _sharedFeatureConfig = sharedFeatureConfig;
        _eventFacade = eventFacade;

        // The subscription is made only here, once per instance, while OnDeactivateAsync
        // unsubscribes, so a reactivated instance no longer receives the three message types.
        _eventFacade.Subscribe(this);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Footer state is reset on every activation. The primary button starts disabled and stays
        // that way until a MeshnetInvitationPrimaryButtonEnableMessage arrives.
        IsEnabledPrimaryButton = false;
        ShowErrorInfoBar = false;
        IsLarge = true;
        ShowSecondaryButton = true;
        PrimaryButtonText = TranslationKeys.INVITE.GetValue();

        // The flag is awaited before the child is built, so ShowAllowNetworkAccess is already set
        // when the form is activated.
        var isAccessToLanEnabled = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);

        await ActivateItemAsync(new MeshnetInviteDeviceModalViewModel(_meshnetServiceInvites, _eventFacade,
            _themeManager)
        {
            ShowAllowNetworkAccess = isAccessToLanEnabled

        }, cancellationToken);

        await base.OnActivateAsync(cancellationToken);
    }
    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _eventFacade.Unsubscribe(this);
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    public async Task Close()
    {
        // The active child is deactivated and closed before the container closes itself.
        await DeactivateItemAsync(ActiveItem, true);
        await TryCloseAsync();
    }

    public async Task InviteDevice()
    {
        // The primary button routes here. While the invite form is active, the call is forwarded
        // to it. After a success message the active item is the success screen, so the same
        // button, now labelled OK, closes the dialog.
        if (ActiveItem is MeshnetInviteDeviceModalViewModel deviceModal)
        {
            await deviceModal.InviteDevice();
        }
        else
        {
            await Close();
        }
    }

    public async Task HandleAsync(MeshnetInvitationFooterErrorMessage message, CancellationToken cancellationToken)
    {
        ShowErrorInfoBar = message.ShowError;
        ErrorTitle = message.Title;
        ErrorBody = message.Body;

        await Task.CompletedTask;
    }

    public async Task HandleAsync(MeshnetInvitationPrimaryButtonEnableMessage message,
        CancellationToken cancellationToken)
    {
        // Once the success handler has set the text to OK, enable messages are ignored, so a late
        // message cannot disable the OK button.
        if (PrimaryButtonText != TranslationKeys.GENERAL_OK.GetValue())
        {
            IsEnabledPrimaryButton = message.IsEnabled;
        }

        await Task.CompletedTask;
    }

    public async Task HandleAsync(MeshnetInvitationSuccessMessage message, CancellationToken cancellationToken)
    {
        IsLarge = false;
        ShowErrorInfoBar = false;
        ShowSecondaryButton = false;

        PrimaryButtonText = TranslationKeys.GENERAL_OK.GetValue();
        IsEnabledPrimaryButton = true;

        // Every footer property is switched before the success screen is shown.
        var successDeviceInviteViewModel = new MeshnetInviteDeviceSuccessModalViewModel(message.Email, _themeManager);

        ActiveItem = successDeviceInviteViewModel;
        // Subscribing to CloseClicked lets the success screen close the whole dialog through
        // Close.
        successDeviceInviteViewModel.CloseClicked += SuccessDeviceInviteViewModelOnCloseClicked;

        // The list refresh is published on the UI thread before MeshnetInvitationSent is
        // published.
        await _eventFacade.PublishOnUIThreadAsync(new RefreshMeshnetInvitationListMessage());

        await _eventFacade.Publish<MeshnetInvitationSent>();
    }

    /// <summary>
    /// The method is async void because it must match the EventHandler delegate signature.
    /// </summary>
    private async void SuccessDeviceInviteViewModelOnCloseClicked(object sender, EventArgs args)
    {
        await Close();
    }
}
