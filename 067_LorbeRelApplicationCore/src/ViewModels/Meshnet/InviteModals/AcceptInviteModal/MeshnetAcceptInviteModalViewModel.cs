/*
 * Shows one meshnet invitation, holds three permission toggles and sends accept or reject for the
 * stored invite token through the invites service. It reports each result only by publishing
 * messages, which the container dialog handles by closing, showing a footer error or swapping in
 * an error screen. Local network access depends on both traffic routing and
 * ShowAllowNetworkAccess, which the container sets before activation. On a failed accept, the
 * error code picks one of three paths, and every path first fills the local error section.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;
using LorbeRel.Resources;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.AcceptInviteModal
{
	public class MeshnetAcceptInviteModalViewModel : ThemeAwareScreen
	{
		/// <summary>
		/// Compared with acceptStatus.ErrorCode in AcceptInvitation; any other failure code takes
		/// the generic popup path.
		/// </summary>
		private const int PeerAlreadyExistsErrorCode = 101111;
		private const int InvitationExpiredErrorCode = 101122;

		private readonly IEventFacade _eventFacade;
		private readonly string _inviteToken;
		private readonly IMeshnetServiceInvites _meshnetServiceInvites;

		private bool _allowIncomingConnection;
		private bool _allowTrafficRouting;
		private bool _allowLocalNetworkAccess;
		private string _invitationError;
		private string _errorHeader;
		private bool _errorSectionVisible;
		private bool _isLoading;
		private bool _showAllowNetworkAccess;

		public MeshnetAcceptInviteModalViewModel(IEventFacade eventFacade, string email, string inviteToken,
			IMeshnetServiceInvites meshnetServiceInvites, IThemeManager themeManager)
		{
			Email = email;
			_inviteToken = inviteToken;
			_meshnetServiceInvites = meshnetServiceInvites;
			_eventFacade = eventFacade;
			// Error texts start empty rather than null, the same state CloseErrorSection restores.
			_invitationError = string.Empty;
			_errorHeader = string.Empty;
			CurrentTheme = themeManager.GetCurrentTheme();
		}

		public string Email { get; }

		public bool AllowIncomingConnection
		{
			get => _allowIncomingConnection;
			set => Set(ref _allowIncomingConnection, value);
		}

		public bool AllowTrafficRouting
		{
			get => _allowTrafficRouting;
			set
			{
				Set(ref _allowTrafficRouting, value);
				// Turning routing off also clears local network access, but turning it on leaves
				// local access as it was.
				if (!value)
				{
					AllowLocalNetworkAccess = false;
				}
			}
		}

		public bool ShowAllowNetworkAccess
		{
			get => _showAllowNetworkAccess;
			set => Set(ref _showAllowNetworkAccess, value);
		}

		public bool AllowLocalNetworkAccess
		{
			get => _allowLocalNetworkAccess;
			// The stored value is the logical AND of the two flags: with ShowAllowNetworkAccess
			// false, setting true stores false. ShowAllowNetworkAccess therefore has to be set
			// before this setter runs.
			set => Set(ref _allowLocalNetworkAccess, value && ShowAllowNetworkAccess);
		}

		public string InvitationError
		{
			get => _invitationError;
			set => Set(ref _invitationError, value);
		}

		public string ErrorHeader
		{
			get => _errorHeader;
			set => Set(ref _errorHeader, value);
		}

		public bool ErrorSectionVisible
		{
			get => _errorSectionVisible;
			set => Set(ref _errorSectionVisible, value);
		}

		public bool IsLoading
		{
			get => _isLoading;
			set => Set(ref _isLoading, value);
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			await base.OnActivateAsync(cancellationToken);
			// Every activation resets all three toggles to on, discarding earlier choices; local
			// access ends up true only when ShowAllowNetworkAccess is true.
			AllowIncomingConnection = true;
			AllowTrafficRouting = true;
			AllowLocalNetworkAccess = true;
			await _eventFacade.Publish(new MeshnetInvitationShown(), default);
		}

		public void ToggleAllowIncomingConnection()
		{
			AllowIncomingConnection = !AllowIncomingConnection;
		}

		public void ToggleAllowTrafficRouting()
		{
			AllowTrafficRouting = !AllowTrafficRouting;
		}

		public void ToggleAllowLocalNetworkAccess()
		{
			AllowLocalNetworkAccess = !AllowLocalNetworkAccess;
		}

		public async Task AcceptInvitation()
		{
			IsLoading = true;

			// The three toggle values are read at call time and sent with the token.
			var acceptStatus = await _meshnetServiceInvites.AcceptInvite(_inviteToken, AllowIncomingConnection, AllowTrafficRouting, AllowLocalNetworkAccess);
			
			// A status other than Success or Failure matches neither branch, so IsLoading stays
			// true and no message is published.
			if (acceptStatus.Status == MeshnetReturnStatus.Success)
			{
				// The container handles this by unsubscribing and closing the dialog; the list
				// refresh and the accepted event follow.
				_eventFacade.PublishOnUIThreadAsync(new MeshnetAcceptInviteCloseMessage());
				IsLoading = false;
				_eventFacade.PublishOnUIThreadAsync(new RefreshMeshnetInvitationListMessage());
				await _eventFacade.Publish(new MeshnetInvitationAccepted(), default);
			}	
			else if (acceptStatus.Status == MeshnetReturnStatus.Failure)
			{
				switch (acceptStatus.ErrorCode)
				{
					case PeerAlreadyExistsErrorCode:
						FailedToSendInvite(
							TranslationKeys.MeshnetInivteModalPeerAlreadyExistTitle.GetValue(),
							TranslationKeys.MeshnetInivteModalPeerAlreadyExistBody.GetValue());
						// The container then replaces this form with the expired-invite screen and
						// a return-to-list button label.
						_eventFacade.PublishOnUIThreadAsync(new MeshnetPeerAlreadyExistMessage());
						break;
					case InvitationExpiredErrorCode:
						FailedToSendInvite(
							TranslationKeys.MeshnetInviteModalInvalidLinkTitle.GetValue(),
							TranslationKeys.MeshnetInviteModalInvalidLinkBody.GetValue());
						// ErrorHeader and InvitationError are read after FailedToSendInvite, so
						// the footer shows the invalid-link texts just set while this form stays
						// active.
						_eventFacade.PublishOnUIThreadAsync(new MeshnetFooterErrorMessage(ErrorHeader, InvitationError));
						break;
					default:
						FailedToSendInvite(
							TranslationKeys.MeshnetNodeStatusUnableToConnectTitle.GetValue(),
							TranslationKeys.MeshnetNodeStatusError.GetValue());
						// The container replaces this form with a popup built from these texts and
						// a close-button label.
						_eventFacade.PublishOnUIThreadAsync(new MeshnetAcceptInvitationShowPopupErrorMessage(ErrorHeader, InvitationError, TranslationKeys.MeshnetMatchDesktopAppBGVCloseButtonText.GetValue()));
						break;
				}

				IsLoading = false;
			}
		}

		public async Task RejectInvitation()
		{
			var rejectStatue = await _meshnetServiceInvites.RejectInvite(_inviteToken);
			// The invitation list is refreshed only on success, but the declined event and the
			// close message are sent whatever the status.
			if (rejectStatue == MeshnetReturnStatus.Success)
			{
				_eventFacade.PublishOnUIThreadAsync(new RefreshMeshnetInvitationListMessage());
			}

			await _eventFacade.Publish(new MeshnetInvitationDeclined(), default);
			
			// Sent after the declined event has been awaited, so closing the dialog comes last.
			_eventFacade.PublishOnUIThreadAsync(new MeshnetAcceptInviteCloseMessage());
		}
		
		public void AllowTrafficRoutingClick()
		{
			// Only publishes a click event; no property of this screen changes.
			_eventFacade.Publish(new MeshnetAllowTrafficRoutingClicked(), default);
		}
		
		public void CloseErrorSection()
		{
			// Returns the error section to the state the constructor sets up.
			ErrorSectionVisible = false;
			ErrorHeader = string.Empty;
			InvitationError = string.Empty;
		}

		private void FailedToSendInvite(string errorHeader, string error)
		{
			ErrorSectionVisible = true;
			ErrorHeader = errorHeader;
			InvitationError = error;
		}
	}
}
