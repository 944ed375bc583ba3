/*
 * Wraps one survey step option with a selectable flag. The single-choice and multi-choice screens
 * listen to this flag through PropertyChanged.
 */
using LorbeRel.Core.Models.SurveyEngine;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class ChoiceOptionViewModel : PropertyChangedBase
{
    private bool _isSelected;

    public ChoiceOptionViewModel(SurveyStepOption option)
    {
        Option = option;
    }

    public SurveyStepOption Option { get; }

    public string Label => Option.Label;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            // Raising no event when the value does not change is what stops the single-choice
            // deselection loop from echoing back.
            if (_isSelected == value)
            {
                return;
            }

            _isSelected = value;
            NotifyOfPropertyChange(nameof(IsSelected));
        }
    }
}
