/*
 * Handles the link-sent step of the expired-password flow: it shows the user's email with fixed
 * explanation texts, and its primary action logs the user out. Logging out asks for confirmation
 * only while the VPN connection is active. After that, the VPN is disconnected and a logout
 * message is published on the UI thread.
 */
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Resources;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.EventFacade.Infrastructure;

#nullable disable
namespace LorbeRel.Application.Core.ViewModels.PasswordChange;

public class PasswordResetLinkSentViewModel : ThemeAwareScreen, IPasswordChangeScreen
{
  private readonly IEventFacade _eventFacade;
  private readonly IMessageBoxesHandler _messageBoxesHandler;
  private readonly IUiVpnConnection _vpnConnection;
  private string _email;
  private User _user;

  public string Email
  {
    get => this._email;
    set
    {
      this.Set<string>(ref this._email, value, "Email");
    }
  }

  public User User
  {
    get => this._user;
    set
    {
      this.Set<User>(ref this._user, value, "User");
      // Email follows User, so assigning null throws when value.Email is read.
      this.Email = value.Email;
    }
  }

  public string EmailSentExplanationPart1
  {
    // The text is read from translations on every get, and the setter discards any assigned value.
    get => TranslationKeys.PasswordChangeEmailSentPart1.GetValue();
    set
    {
    }
  }

  public string EmailSentExplanationPart2
  {
    get => TranslationKeys.PasswordChangeEmailSentPart2.GetValue();
    set
    {
    }
  }

  public string PrimaryActionLabel => TranslationKeys.RelogInButtonLabel.GetValue();

  public PasswordResetLinkSentViewModel(
    IEventFacade eventFacade,
    IMessageBoxesHandler messageBoxesHandler,
    IUiVpnConnection vpnConnection)
  {
    this._eventFacade = eventFacade;
    this._messageBoxesHandler = messageBoxesHandler;
    this._vpnConnection = vpnConnection;
  }

  protected override async Task OnActivateAsync(CancellationToken cancellationToken)
  {
    await this._eventFacade.Publish<ExpiredPasswordEmailSentShown>(new ExpiredPasswordEmailSentShown());
    await base.OnActivateAsync(cancellationToken);
  }

  public async Task PrimaryScreenAction()
  {
    // This defaults to true, so the logout goes ahead without a dialog when the VPN is not active.
    bool? showAlert = true;
    if (this._vpnConnection.IsActive())
      showAlert =await this._messageBoxesHandler.ShowYesCancelDialog(TranslationKeys.LogoutComfirmTitle.GetValue(), TranslationKeys.LogoutComfirmBody.GetValue(), TranslationKeys.LogoutComfirmOkButtonLabel.GetValue(), TranslationKeys.GenericCancel.GetValue(), false);
    // A false or null dialog result stops the logout.
    if (!showAlert.GetValueOrDefault())
      return;
    await this._eventFacade.Publish<ExpiredPasswordEmailSentLoginAgainClicked>(new ExpiredPasswordEmailSentLoginAgainClicked());
    // The VPN is disconnected before the logout message is published.
    await this._vpnConnection.Disconnect();
    await this._eventFacade.PublishOnUIThreadAsync((object) new LogoutClickedMessage());
  }
}
