/*
 * Base for feedback modal screens that republishes every change of IsValid as an IsValidChanged
 * message. It does this by listening to its own PropertyChanged event from the constructor, so
 * subclasses only need to set IsValid.
 */
using System.ComponentModel;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.ViewModels.UserFeedback.Form.Modal;

public abstract class BaseFeedbackScreen : Screen
{
    private readonly IEventFacade _eventFacade;
    private bool _isValid;

    protected BaseFeedbackScreen(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        PropertyChanged += OnPropertyChanged;
    }

    public virtual bool IsValid
    {
        get => _isValid;
        set
        {
            // Assigning the current value raises nothing, so no duplicate IsValidChanged message
            // is sent.
            if (_isValid == value)
            {
                return;
            }
            _isValid = value;
            NotifyOfPropertyChange();
        }
    } 

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IsValid))
        {
            _eventFacade.PublishOnUIThreadAsync(new IsValidChanged());
        }
    }
}
