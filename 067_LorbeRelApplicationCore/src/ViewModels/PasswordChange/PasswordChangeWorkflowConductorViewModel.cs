/*
 * Runs the expired-password flow as a conductor over two screens, the update-password screen and
 * the link-sent screen, with one active at a time. Activation starts on the update-password
 * screen. A PasswordResetEmailSentMessage switches to the link-sent screen and a smaller,
 * close-only window. The shared primary button forwards to the active screen and takes its label
 * from it, while busy and failure messages from the screens drive the busy flag and the error info
 * bar.
 */
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.TitleBar;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System.Threading;
using System.Threading.Tasks;

#nullable disable
namespace LorbeRel.Application.Core.ViewModels.PasswordChange;

public class PasswordChangeWorkflowConductorViewModel : Conductor<Screen>.Collection.OneActive, 
  IHandle<PasswordResetEmailSentMessage>,
  IHandle<PasswordResetFailedMessage>,
  IHandle<PasswordResetBusy>
{
  private readonly UpdatePasswordViewModel _updatePasswordViewModel;
  private readonly PasswordResetLinkSentViewModel _passwordResetLinkSentViewModel;
  private readonly IEventFacade _eventFacade;
  private bool _showErrorInfoBar;
  private string _errorTitle;
  private string _errorBody;
  private string _primaryButtonText;
  private bool _isLarge;
  private TitleBarButtonsLayout _headerLayout;
  private bool _isBusy;
  private bool _secondaryButtonVisible;

  public PasswordChangeWorkflowConductorViewModel(
    UpdatePasswordViewModel updatePasswordViewModel,
    PasswordResetLinkSentViewModel passwordResetLinkSentViewModel,
    IEventFacade eventFacade)
  {
    this._updatePasswordViewModel = updatePasswordViewModel;
    this._passwordResetLinkSentViewModel = passwordResetLinkSentViewModel;
    this._eventFacade = eventFacade;
    // Both screens are registered up front, so ActivateItemAsync later only switches between them.
    this.Items.AddRange(new Screen[2]
    {
      updatePasswordViewModel,
      passwordResetLinkSentViewModel
    });
  }

  public TitleBarButtonsLayout HeaderLayout
  {
    get => this._headerLayout;
    set
    {
      this.Set<TitleBarButtonsLayout>(ref this._headerLayout, value, "HeaderLayout");
    }
  }

  public bool IsLarge
  {
    get => this._isLarge;
    set => this.Set<bool>(ref this._isLarge, value, "IsLarge");
  }

  public bool IsBusy
  {
    get => this._isBusy;
    set => this.Set<bool>(ref this._isBusy, value, "IsBusy");
  }

  public bool SecondaryButtonVisible
  {
    get => this._secondaryButtonVisible;
    set
    {
      this.Set<bool>(ref this._secondaryButtonVisible, value, "SecondaryButtonVisible");
    }
  }

  public string PrimaryButtonText
  {
    get => this._primaryButtonText;
    set
    {
      this.Set<string>(ref this._primaryButtonText, value, "PrimaryButtonText");
    }
  }

  public bool ShowErrorInfoBar
  {
    get => this._showErrorInfoBar;
    set
    {
      this.Set<bool>(ref this._showErrorInfoBar, value, "ShowErrorInfoBar");
    }
  }

  public string ErrorTitle
  {
    get => this._errorTitle;
    set => this.Set<string>(ref this._errorTitle, value, "ErrorTitle");
  }

  public string ErrorBody
  {
    get => this._errorBody;
    set => this.Set<string>(ref this._errorBody, value, "ErrorBody");
  }

  protected override async Task OnActivateAsync(CancellationToken cancellationToken)
  {
    // Each activation resets the window to the large update-password layout. It also hides any
    // error left from an earlier failure, because nothing else in this class hides the info bar.
    this.ShowErrorInfoBar = false;
    this.IsLarge = true;
    this.SecondaryButtonVisible = true;
    this.HeaderLayout = TitleBarButtonsLayout.MinimizeAndClose;
    await this.ActivateItemAsync(this._updatePasswordViewModel, cancellationToken);
    // This must follow ActivateItemAsync because the label is read from the newly active item.
    this.UpdateButtonLabel();
    await base.OnActivateAsync(cancellationToken);
  }

  public async Task Close()
  {
    // The ignored event is published without awaiting, so closing does not wait for it.
    this._eventFacade.Publish<ExpiredPasswordIgnored>(new ExpiredPasswordIgnored()).SafeIgnore();
    await this.TryCloseAsync(new bool?());
  }

  public async Task PrimaryScreenAction()
  {
    // An active item that does not implement IPasswordChangeScreen is skipped; both registered
    // screens implement it.
    IPasswordChangeScreen item = this.ActiveItem as IPasswordChangeScreen;
    if (item != null)
      await item.PrimaryScreenAction();
  }

  public async Task ClosedWithoutRelog()
  {
    await this._eventFacade.Publish<ExpiredPasswordEmailSentIgnored>(new ExpiredPasswordEmailSentIgnored());
  }

  public async Task HandleAsync(PasswordResetEmailSentMessage message, CancellationToken cancellationToken)
  {
    // Setting User also copies its Email onto the link-sent screen, so the message's user must not
    // be null.
    this._passwordResetLinkSentViewModel.User = message.User;
    this.IsLarge = false;
    this.HeaderLayout = TitleBarButtonsLayout.Close;
    this.SecondaryButtonVisible = false;
    await this.ActivateItemAsync(this._passwordResetLinkSentViewModel, cancellationToken);
    // After the switch, the button shows the link-sent screen's label.
    this.UpdateButtonLabel();
  }

  public async Task HandleAsync(PasswordResetFailedMessage message, CancellationToken cancellationToken)
  {
    // The error stays visible until the next activation of the conductor resets it.
    this.ShowErrorInfoBar = true;
    this.ErrorTitle = TranslationKeys.GenericError.GetValue();
    this.ErrorBody = TranslationKeys.ErrorExpiredPasswordSomethingWentWrong.GetValue();
    await Task.CompletedTask;
  }

  public async Task HandleAsync(PasswordResetBusy message, CancellationToken cancellationToken)
  {
    // Copies the flag from PasswordResetBusy, which the update-password screen sends as true
    // before its request and false afterwards.
    this.IsBusy = message.IsBusy;
    await Task.CompletedTask;
  }

  private void UpdateButtonLabel()
  {
    // If the active item does not implement the interface, the previous label stays.
    if (!(this.ActiveItem is IPasswordChangeScreen activeItem))
      return;
    this.PrimaryButtonText = activeItem.PrimaryActionLabel;
  }
}
