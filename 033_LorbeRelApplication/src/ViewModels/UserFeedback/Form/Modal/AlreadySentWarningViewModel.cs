/*
 * Shows a warning screen for feedback that has already been sent; it is always valid, fills Email
 * from the current user each time it is activated, and asks for the feedback modal to be closed
 * when the user dismisses it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.ViewModels.UserFeedback.Form.Modal;

public class AlreadySentWarningViewModel : BaseFeedbackScreen
{
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private string _email;

    public AlreadySentWarningViewModel(IEventFacade eventFacade, ICurrentUser currentUser)
        : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _currentUser = currentUser;
    }

    /// <summary>
    /// Always valid, because this screen has no input to check.
    /// </summary>
    public override bool IsValid => true;

    public string Email
    {
        get => _email;
        set
        {
            // Ordinal comparison skips the change notification when the same text is assigned
            // again.
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            NotifyOfPropertyChange();
        }
    }

#pragma warning disable VSTHRD100 // Not using async method here, triggered by 'async' keyword in method signature which is required by Caliburn.Micro 
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Gives null when there is no current user, and the view then shows an empty email.
        Email = _currentUser?.User.Email;
    }
#pragma warning restore VSTHRD100 // Avoid async void methods

    public void Close()
    {
        _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackModal());
    }
}
