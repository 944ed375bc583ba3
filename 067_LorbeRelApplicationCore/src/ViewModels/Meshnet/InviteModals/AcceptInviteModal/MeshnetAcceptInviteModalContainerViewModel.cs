/*
 * Runs the meshnet invite-acceptance dialog as a conductor with one active child screen, and swaps
 * that child between the invite form and error screens as event-bus messages arrive. On activation
 * it resets the error and size flags, reads the local-network-access feature flag and activates a
 * new invite form carrying that flag. The primary and reject buttons act through the active child
 * only while it is the invite form. The child publishes close, footer-error, popup-error and
 * peer-exists messages, and the handlers here react by changing the footer bar, popup mode, size
 * and button text. Subscription starts in the constructor and ends only when the dialog closes.
 */
using MeshnetAcceptInviteModalViewModel = LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal.MeshnetAcceptInviteModalViewModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal
{
	/// <summary>
	/// Each IHandle interface matches one HandleAsync overload below, and messages reach those
	/// overloads once Subscribe(this) in the constructor has run.
	/// </summary>
	public class MeshnetAcceptInviteModalContainerViewModel : Conductor<Screen>.Collection.OneActive, IHandle<MeshnetFooterErrorMessage>, IHandle<MeshnetAcceptInviteCloseMessage>,
	IHandle<MeshnetAcceptInvitationShowPopupErrorMessage>,
	IHandle<MeshnetPeerAlreadyExistMessage>
	{
		private readonly IMeshnetServiceInvites _meshnetServiceInvites;
		private readonly IEventFacade _eventFacade;
		private readonly IThemeManager _themeManager;
		private readonly ISharedFeatureConfig _sharedFeatureConfig;
		private readonly string _email;
		private readonly string _inviteToken;

		private bool _showErrorInfoBar;
		private string _errorTitle;
		private string _errorBody;
		private bool _popupError;
		private string _primaryButtonText;
		/// <summary>
		/// True while the full invite form is shown; both popup handlers set it to false when they
		/// replace that form.
		/// </summary>
		private bool _isLarge;
		
		public bool IsLarge
		{
			get => _isLarge;
			set => Set(ref _isLarge, value);
		}

		public bool ShowErrorInfoBar
		{
			get => _showErrorInfoBar;
			set => Set(ref _showErrorInfoBar, value);
		}

		public string ErrorTitle
		{
			get => _errorTitle;
			set => Set(ref _errorTitle, value);
		}

		public string ErrorBody
		{
			get => _errorBody;
			set => Set(ref _errorBody, value);
		}

		public bool PopupError
		{
			get => _popupError;
			set => Set(ref _popupError, value);
		}

		public string PrimaryButtonText
		{
			get => _primaryButtonText;
			set => Set(ref _primaryButtonText, value);
		}

		public MeshnetAcceptInviteModalContainerViewModel(IMeshnetService meshnetService, IMeshnetServiceInvites meshnetServiceInvites, IEventFacade eventFacade,
			string email, string inviteToken, IThemeManager themeManager, ISharedFeatureConfig sharedFeatureConfig)
		{
			_meshnetServiceInvites = meshnetServiceInvites;
			_eventFacade = eventFacade;
			// Subscribing here, not on activation, means messages are handled from construction
			// on, and only OnCloseRequested removes the subscription.
			_eventFacade.Subscribe(this);
			_email = email;
			_inviteToken = inviteToken;
			_themeManager = themeManager;
			_sharedFeatureConfig = sharedFeatureConfig;
			// Default label for the invite form; both popup handlers overwrite it with their own
			// text.
			PrimaryButtonText = TranslationKeys.MeshnetInviteModalAcceptButtonText.GetValue();
		}

		public async Task AcceptInvitation()
		{
			// After a popup handler has swapped the form out, ActiveItem is no longer the invite
			// form, so the same primary button closes the dialog instead.
			if (ActiveItem is MeshnetAcceptInviteModalViewModel model)
			{
				await model.AcceptInvitation();
			}
			else
			{
				await OnCloseRequested();
			}
		}

		public async Task RejectInvitation()
		{
			// Does nothing unless the invite form is the active child.
			if (ActiveItem is MeshnetAcceptInviteModalViewModel model)
			{
				await model.RejectInvitation();
			}
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			ShowErrorInfoBar = false;
			PopupError = false;
			IsLarge = true;
			// The flag is read before the child is built so the object initializer can set
			// ShowAllowNetworkAccess; the child's own activation later sets
			// AllowLocalNetworkAccess to true, and its setter keeps that only when this flag is
			// true.
			var allowLocalNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
			await ActivateItemAsync(
				new MeshnetAcceptInviteModalViewModel(_eventFacade, _email, _inviteToken, _meshnetServiceInvites, _themeManager)
				{
					ShowAllowNetworkAccess = allowLocalNetworkAccess
				}, default).ConfigureAwait(true);
			await base.OnActivateAsync(cancellationToken);
		}

		public async Task HandleAsync(MeshnetFooterErrorMessage message, CancellationToken cancellationToken)
		{
			// Unlike the popup handlers, a footer error leaves the invite form active and only
			// shows the info bar above it.
			ShowErrorInfoBar = true;
			ErrorTitle = message.Title;
			ErrorBody = message.Body;
			await Task.CompletedTask;
		}

		public async Task HandleAsync(MeshnetAcceptInviteCloseMessage message, CancellationToken cancellationToken)
		{
			await OnCloseRequested();
		}

		private async Task OnCloseRequested()
		{
			// Unsubscribing first stops further messages from reaching this instance while it
			// deactivates and closes.
			_eventFacade.Unsubscribe(this);
			// Passing true closes the child rather than only deactivating it.
			await DeactivateItemAsync(ActiveItem, true).ConfigureAwait(true);
			await TryCloseAsync();
		}

		public async Task HandleAsync(MeshnetAcceptInvitationShowPopupErrorMessage message, CancellationToken cancellationToken)
		{
			PopupError = true;
			IsLarge = false;
			// The old form is closed before the error screen is activated, so ActiveItem no longer
			// matches the invite form and the primary button closes the dialog.
			await DeactivateItemAsync(ActiveItem, true, cancellationToken).ConfigureAwait(true);
			await ActivateItemAsync(new MeshnetAcceptPopupErrorModalViewModel(message.Title, message.Body, _themeManager, _eventFacade), cancellationToken);
			// The button label comes from the message, so the sender picks the wording of the
			// popup's button.
			PrimaryButtonText = message.ButtonText;
		}

		public async Task HandleAsync(MeshnetPeerAlreadyExistMessage message, CancellationToken cancellationToken)
		{
			PopupError = true;
			IsLarge = false;
			await DeactivateItemAsync(ActiveItem, true, cancellationToken).ConfigureAwait(true);
			await ActivateItemAsync(new MeshnetExpiredInviteModalViewModel(_themeManager, _eventFacade), cancellationToken);
			PrimaryButtonText = TranslationKeys.MeshnetInivteModalPeerAlreadyExistReturnToListButtonText.GetValue();
		}

    }
}
