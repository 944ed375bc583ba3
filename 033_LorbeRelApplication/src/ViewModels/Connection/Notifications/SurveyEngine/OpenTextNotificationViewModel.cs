/*
 * Collects free-text feedback for a survey step. Feedback is bound to an input, and the submit
 * command completes the answer task with the current text, which may be empty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class OpenTextNotificationViewModel : ScreenNotificationViewModel<string>
{
    private string _feedback = string.Empty;

    public OpenTextNotificationViewModel(string hint, ICommandFactory commandFactory)
    {
        // A null hint becomes an empty string, so the view never binds null.
        Hint = hint ?? string.Empty;
        SubmitCommand = commandFactory.Create(nameof(SubmitCommand), Submit);
    }

    public string Hint { get; }

    public string Feedback
    {
        get => _feedback;
        set
        {
            // The ordinal comparison means only an exact character change raises a notification.
            if (string.Equals(_feedback, value, StringComparison.Ordinal))
            {
                return;
            }

            _feedback = value;
            NotifyOfPropertyChange(nameof(Feedback));
        }
    }

    public IAsyncRelayCommand SubmitCommand { get; }

    private Task Submit(CancellationToken ct)
    {
        Complete(Feedback);
        return Task.CompletedTask;
    }
}
