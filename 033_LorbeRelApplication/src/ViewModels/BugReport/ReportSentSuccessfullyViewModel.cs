/*
 * Confirmation screen shown after a report is sent. It shows the current user's email, loaded each
 * time the screen is activated, and Close asks for the feedback modal to be closed by publishing
 * CloseFeedbackModal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Messages.Feedback;

namespace LorbeRel.Application.ViewModels.BugReport;

public class ReportSentSuccessfullyViewModel : BaseBugReportViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;

    public ReportSentSuccessfullyViewModel(
        IEventFacade eventFacade,
        ICurrentUser currentUser)
        : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _currentUser = currentUser;
    }

    /// <summary>
    /// There is nothing to fill in on this screen, so it always reports itself as valid.
    /// </summary>
    public override bool IsValid => true;

    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            NotifyOfPropertyChange(nameof(Email));
        }
    }

    /// <summary>
    /// The email is read after base activation completes and is refreshed on every activation, so
    /// it follows whichever user is current.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        Email = _currentUser.User.Email;
    }

    public void Close() => _eventFacade.PublishAndForget(new CloseFeedbackModal());

    /// <summary>
    /// Stays null until the first activation assigns it.
    /// </summary>
    private string _email;
}
