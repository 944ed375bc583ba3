/*
 * Lets exactly one option of a survey step be chosen. Selecting an option clears the others
 * through the change handler, IsSubmitEnabled tracks whether any option is selected, and Submit
 * completes with the selected option.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class SingleChoiceNotificationViewModel : ScreenNotificationViewModel<SurveyStepOption>
{
    public SingleChoiceNotificationViewModel(SurveyStep step, ICommandFactory commandFactory)
    {
        Options = step.Options
            .Select(option => new ChoiceOptionViewModel(option))
            .ToArray();
        SubmitCommand = commandFactory.Create(nameof(SubmitCommand), Submit);

        foreach (ChoiceOptionViewModel option in Options)
        {
            option.PropertyChanged += OnOptionChanged;
        }
    }

    public ChoiceOptionViewModel[] Options { get; }

    public IAsyncRelayCommand SubmitCommand { get; }

    public bool IsSubmitEnabled => Options.Any(option => option.IsSelected);

    private void OnOptionChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only a newly selected option triggers clearing. A deselection just refreshes the submit
        // flag.
        if (sender is ChoiceOptionViewModel option && option.IsSelected)
        {
            DeselectOthers(option);
        }

        NotifyOfPropertyChange(nameof(IsSubmitEnabled));
    }

    private void DeselectOthers(ChoiceOptionViewModel selected)
    {
        // Clearing the others raises their change events, but those options are now unselected, so
        // no further clearing follows.
        foreach (ChoiceOptionViewModel option in Options.Where(option => !ReferenceEquals(option, selected)))
        {
            option.IsSelected = false;
        }
    }

    private Task Submit(CancellationToken ct)
    {
        // Expects a selection, as IsSubmitEnabled reports. With none selected, First throws
        // InvalidOperationException.
        Complete(Options.First(option => option.IsSelected).Option);
        return Task.CompletedTask;
    }
}
