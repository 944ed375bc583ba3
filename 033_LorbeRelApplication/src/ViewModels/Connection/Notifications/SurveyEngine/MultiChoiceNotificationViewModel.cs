/*
 * Presents a survey step where any number of options may be picked. The toggle command flips one
 * option, and every option change re-raises IsNextEnabled. Next completes the answer task with the
 * selected options.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class MultiChoiceNotificationViewModel : ScreenNotificationViewModel<SurveyStepOption[]>
{
    private readonly int? _minSelect;

    public MultiChoiceNotificationViewModel(SurveyStep step, ICommandFactory commandFactory)
    {
        // A null minimum means no lower bound, so Next is enabled even with nothing selected.
        _minSelect = step.MinSelect;
        Options = step.Options
            .Select(option => new ChoiceOptionViewModel(option))
            .ToArray();
        ToggleCommand = commandFactory.Create<ChoiceOptionViewModel>(nameof(ToggleCommand), Toggle);
        NextCommand = commandFactory.Create(nameof(NextCommand), Next);

        foreach (ChoiceOptionViewModel option in Options)
        {
            // Each option's change event makes the view re-read IsNextEnabled.
            option.PropertyChanged += OnOptionChanged;
        }
    }

    public ChoiceOptionViewModel[] Options { get; }

    public IAsyncRelayCommand<ChoiceOptionViewModel> ToggleCommand { get; }

    public IAsyncRelayCommand NextCommand { get; }

    /// <summary>
    /// Example: with MinSelect 2, one selected option gives 1 &gt;= 2, false; two selected gives
    /// true.
    /// </summary>
    public bool IsNextEnabled => _minSelect is null || Options.Count(option => option.IsSelected) >= _minSelect;

    private void OnOptionChanged(object? sender, PropertyChangedEventArgs e)
    {
        NotifyOfPropertyChange(nameof(IsNextEnabled));
    }

    private static Task Toggle(ChoiceOptionViewModel? option, CancellationToken ct)
    {
        if (option is not null)
        {
            // A null parameter, meaning the command ran without an option, is ignored.
            option.IsSelected = !option.IsSelected;
        }

        return Task.CompletedTask;
    }

    private Task Next(CancellationToken ct)
    {
        // Selected options keep the order of step.Options. Only the first Next sets the answer,
        // because Complete uses TrySetResult.
        Complete(Options.Where(option => option.IsSelected).Select(option => option.Option).ToArray());
        return Task.CompletedTask;
    }
}
