/*
 * Shows a rating step with optional end labels. The vote command passes the chosen integer
 * straight into the answer task.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class RatingNotificationViewModel : ScreenNotificationViewModel<int>
{
    public RatingNotificationViewModel(RatingScale? scale, ICommandFactory commandFactory)
    {
        // A missing scale or a missing label yields an empty string for each end.
        MinLabel = scale?.MinLabel ?? string.Empty;
        MaxLabel = scale?.MaxLabel ?? string.Empty;
        VoteCommand = commandFactory.Create<int>(nameof(VoteCommand), Vote);
    }

    public string MinLabel { get; }

    public string MaxLabel { get; }

    public IAsyncRelayCommand<int> VoteCommand { get; }

    private Task Vote(int vote, CancellationToken ct)
    {
        Complete(vote);
        return Task.CompletedTask;
    }
}
