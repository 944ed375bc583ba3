/*
 * Handles the update-password step of the expired-password flow: its primary action asks the
 * password changer to send a change link and reports the outcome through events. Around the
 * request it publishes PasswordResetBusy true and then false, which the conductor copies into its
 * busy flag. Success publishes PasswordResetEmailSentMessage with the result value. Failures and
 * caught exceptions go through ReportError, which publishes PasswordResetFailedMessage, logs the
 * error and publishes a failure event carrying the error text.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.PasswordChange;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.EventFacade.Infrastructure;

#nullable enable
namespace LorbeRel.Application.Core.ViewModels.PasswordChange;

public class UpdatePasswordViewModel : ThemeAwareScreen, IPasswordChangeScreen
{
  private readonly IPasswordChanger _passwordChanger;
  private readonly IEventFacade _eventFacade;
  private readonly ILog _log = LogProvider.GetCurrentClassLogger();

  public UpdatePasswordViewModel(IPasswordChanger passwordChanger, IEventFacade eventFacade)
  {
    this._passwordChanger = passwordChanger;
    this._eventFacade = eventFacade;
  }

  public async Task PrimaryScreenAction()
  {
    await this._eventFacade.Publish<ExpiredPasswordProceeded>(new ExpiredPasswordProceeded());
    await this._eventFacade.PublishOnUIThreadAsync(new PasswordResetBusy(true));
    try
    {
      try
      {
        await this.SendPasswordResetLink();
      }
      catch (LorbeRelCoreException ex)
      {
        // The reported text is the inner exception's message, which is null when there is no inner
        // exception.
        this.ReportError(ex.InnerException?.Message, ex);
      }
      catch (OperationCanceledException ex)
      {
        // This is also reached when the 60-second timeout in SendPasswordResetLink cancels the
        // request.
        this.ReportError(TranslationKeys.GenericErrorWithAppRestart.GetValue(), ex);
      }
    }
    finally
    {
      // Busy false is published on every path, including exceptions not caught above, so the
      // conductor's busy state is cleared.
      await this._eventFacade.PublishOnUIThreadAsync(new PasswordResetBusy(false));
    }
  }

  public string PrimaryActionLabel => TranslationKeys.RelogButtonLabel.GetValue();

  private async Task SendPasswordResetLink()
  {
    // The source cancels its token after 60 seconds and is disposed once the call returns.
    using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(60.0)))
    {
      var loginAttemptResult = await this._passwordChanger.SendPasswordChangeLink(cts.Token);
      if (!loginAttemptResult.Success)
      {
        // This failure is logged here and again inside ReportError.
        this._log.Error(loginAttemptResult.Error);
        this.ReportError(loginAttemptResult.Error);
      }
      else
      {
        await this._eventFacade.PublishOnUIThreadAsync(new PasswordResetEmailSentMessage(loginAttemptResult.Value));
      }
    }
  }

  private void ReportError(string? error, Exception? exception = null)
  {
    // This call is not awaited, so logging and the failure event go ahead without waiting for the
    // UI thread.
    this._eventFacade.PublishOnUIThreadAsync((object) new PasswordResetFailedMessage());
    if (exception != null)
      this._log.Error("Failed to update password: " + error, exception);
    else
      this._log.Error("Failed to update password: " + error);
    this._eventFacade.Publish<ExpiredPasswordEmailSendFailed>(new ExpiredPasswordEmailSendFailed(error)).SafeIgnore();
  }

  protected override async Task OnActivateAsync(CancellationToken cancellationToken)
  {
    await this._eventFacade.Publish<ExpiredPasswordShown>(new ExpiredPasswordShown());
    await base.OnActivateAsync(cancellationToken);
  }
}
