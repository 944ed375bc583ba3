/*
 * Backs the bug-report step that tells the user a report was already sent. It is always valid,
 * shows the current user's email once activated, and asks the host to close the feedback modal
 * when dismissed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.ViewModels.BugReport;

public class AlreadySentWarningViewModel : BaseBugReportViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;

    public AlreadySentWarningViewModel(IEventFacade eventFacade, ICurrentUser currentUser) : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _currentUser = currentUser;
    }

    public override bool IsValid => true;

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Copied on each activation after the base screen work, so the email reflects the user
        // signed in at that moment.
        Email = _currentUser.User.Email;
    }

    public string? Email
    {
        get;
        set
        {
            // An ordinal match skips the change notification, so rebinding the same email never
            // refreshes the view.
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public void Close() => _eventFacade.PublishAndForget(new CloseFeedbackModal());
}
