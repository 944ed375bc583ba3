/*
 * Shows survey questions one at a time as toast notifications under one fixed notification id, and
 * returns the user's answer as a task. Each Show method wraps a question view model in a container
 * and passes it to ShowScreen. ShowScreen closes any earlier toast, shows the new one, and waits a
 * fixed timeout at most for the screen's answer. The _shown flag links the notification's shown
 * callback to the close-button handler and is reset after every screen.
 */
using LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;
using LorbeRel.Core.Models.SurveyEngine;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.UIServices.SurveyEngine;

public sealed class SurveyToastPresenter : ISurveyToastPresenter
{
    /// <summary>
    /// Shared by every screen and by the success message, so showing one closes the one before.
    /// </summary>
    private const string NotificationId = "SurveyFormNotification";
    private readonly TimeSpan _surveyToastTimeout;
    private readonly INotificationManager _notificationManager;
    private readonly ICommandFactory _commandFactory;
    private readonly TimeProvider _timeProvider;
    private bool _shown;

    public SurveyToastPresenter(
        INotificationManager notificationManager,
        ICommandFactory commandFactory,
        TimeProvider timeProvider
    )
    {
        // Applies to each question screen. The timer starts when the cancellation source is
        // created, just before the toast is shown.
        _surveyToastTimeout = TimeSpan.FromSeconds(10);
        _notificationManager = notificationManager;
        _commandFactory = commandFactory;
        _timeProvider = timeProvider;
    }

    public Task<int> ShowRating(Content content) =>
        ShowScreen(
            content.Question,
            new RatingNotificationViewModel(content.Scale, _commandFactory)
        );

    public Task<int> ShowRating(SurveyStep step) =>
        ShowScreen(step.Prompt, new RatingNotificationViewModel(step.Scale, _commandFactory));

    public Task<string> ShowOpenText(FollowUp followUp) =>
        ShowScreen(
            followUp.Question,
            new OpenTextNotificationViewModel(followUp.Hint, _commandFactory)
        );

    public Task<string> ShowOpenText(SurveyStep step) =>
        ShowScreen(step.Prompt, new OpenTextNotificationViewModel(step.Hint, _commandFactory));

    public Task<SurveyStepOption> ShowSingleChoice(SurveyStep step) =>
        ShowScreen(
            step.Prompt,
            new SingleChoiceNotificationViewModel(step, _commandFactory)
        );

    public Task<SurveyStepOption[]> ShowMultiChoice(SurveyStep step) =>
        ShowScreen(
            step.Prompt,
            new MultiChoiceNotificationViewModel(step, _commandFactory)
        );

    public async Task ShowSuccess()
    {
        await Close();
        await _notificationManager.Show(
            new SurveyNotificationAreaMessage
            {
                Id = NotificationId,
                Content = new SurveySuccessNotificationViewModel(),
                GracePeriod = TimeSpan.FromSeconds(10),
            }
        );
    }

    private async Task<TAnswer> ShowScreen<TAnswer>(
        string heading,
        ScreenNotificationViewModel<TAnswer> screen
    )
    {
        try
        {
            // Removes the previous screen under the same id before the new one is shown.
            await Close();

            // The source is driven by the injected TimeProvider. A fake provider advanced by 10
            // seconds cancels it, and WaitAsync then throws instead of returning an answer.
            using var cts = new CancellationTokenSource(_surveyToastTimeout, _timeProvider);
            var notificationMessage = new SurveyNotificationAreaMessage
            {
                Id = NotificationId,
                Content = new SurveyNotificationContainerViewModel(heading, screen),
                GracePeriod = TimeSpan.MaxValue, // We want the notification to not disappear until closed
                OnClose = async () => await _notificationManager.ShowNext(),
                OnCloseClick = () => OnCloseClick(cts),
                OnShown = () => _shown = true,
            };

            await _notificationManager.Show(notificationMessage);

            return await screen.Answer.WaitAsync(cts.Token);
        }
        catch
        {
            // On any failure, including the timeout or a close click, the toast is removed before
            // the exception is rethrown to the caller.
            await Close();
            throw;
        }
        finally
        {
            // Clears the flag so that a close click arriving after this screen has ended does not
            // cancel its source.
            _shown = false;
        }
    }

    private void OnCloseClick(CancellationTokenSource cts)
    {
        // A close click that arrives before OnShown has fired is ignored. Only a toast that was
        // actually shown can be cancelled by the user.
        if (_shown)
        {
            cts.Cancel();
        }
    }

    public Task Close()
    {
        return _notificationManager.CloseNotification(NotificationId);
    }
}
