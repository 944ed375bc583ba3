/*
 * Wraps the recents list for the tray and tracks whether the service is running. A
 * ServiceRunningStatus event sets the flag from the reported status. Closing the service failure
 * screen resets the flag to true.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Servers.Recents;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Messages.Resiliency;
using LorbeRel.Core.Messages.Status;

namespace LorbeRel.Application.ViewModels.Tray;

public class TrayRecentsViewModel : Screen,
    IEventHandler<ServiceRunningStatus>,
    IUiEventHandler<CloseServiceFailureScreen>
{
    /// <summary>
    /// Starts as running, so the tray treats the service as up until a status event says otherwise.
    /// </summary>
    private bool _isServiceRunning = true;

    public TrayRecentsViewModel(RecentsViewModel recents)
    {
        Recents = recents;
        // The recents screen is activated and deactivated along with this one.
        Recents.ConductWith(this);
    }

    public bool IsServiceRunning
    {
        get { return _isServiceRunning; }
        set
        {
            if (_isServiceRunning == value)
            {
                return;
            }

            _isServiceRunning = value;
            NotifyOfPropertyChange(nameof(IsServiceRunning));
        }
    }

    public RecentsViewModel Recents { get; }

    public Task Handle(ServiceRunningStatus notification, CancellationToken cancellationToken)
    {
        IsServiceRunning = notification.Status.IsRunning();
        return Task.CompletedTask;
    }

    public Task Handle(CloseServiceFailureScreen message, CancellationToken cancellationToken)
    {
        // Forced to true whatever the last reported status was, until the next status event sets
        // it again.
        IsServiceRunning = true;

        return Task.CompletedTask;
    }
}
