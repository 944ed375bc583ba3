/*
 * Shared base for bug-report steps that raises a property change and publishes an IsValidChanged
 * event whenever validity flips, so a listener can react to any step's state.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.ViewModels.BugReport;

public abstract class BaseBugReportViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    protected BaseBugReportViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public virtual bool IsValid
    {
        get;
        set
        {
            // An unchanged value returns early, so no event is published and no notification is
            // raised.
            if (field == value)
            {
                return;
            }

            field = value;
            // The event is published before the property notification, and it is fire-and-forget,
            // so this setter does not wait on its handlers.
            OnIsValidChanged();
            NotifyOfPropertyChange();
        }
    }

    private void OnIsValidChanged() => _eventFacade.PublishAndForget(new IsValidChanged());
}
