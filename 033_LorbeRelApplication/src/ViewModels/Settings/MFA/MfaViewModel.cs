/*
 * Shows the multi-factor authentication status and opens the page that changes it. On activation
 * the service refreshes the status before base activation runs. The displayed value is updated
 * only by the MfaStatusChanged handler. The ToggleMfa command records the click, asks the service
 * for a URL, and opens it in the browser if there is one.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Services.Mfa;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.Profile;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings.MFA;

public class MfaViewModel : Screen, IEventHandler<MfaStatusChanged>, INotificationHandler<MfaStatusChanged>
{
    private readonly IBrowser _browser;
    private readonly BrareVan.Communication.InProcess.IEventFacade _eventFacade;
    private readonly IMfaService _mfaService;
    private MultiFactorAuthenticationStatus _mfaStatus;

    public MfaViewModel(
        IBrowser browser,
        IMfaService mfaService,
        ICommandFactory commandFactory,
        BrareVan.Communication.InProcess.IEventFacade eventFacade)
    {
        _browser = browser;
        _mfaService = mfaService;
        _eventFacade = eventFacade;
        // The factory receives the command name and a delegate that forwards the command's
        // cancellation token to OnMfaToggle.
        ToggleMfa = commandFactory.Create(nameof(ToggleMfa),
            cancellationToken => OnMfaToggle(cancellationToken: cancellationToken));
    }

    public ICommand ToggleMfa { get; }

    public MultiFactorAuthenticationStatus MfaStatus
    {
        get => _mfaStatus;
        set
        {
            if (_mfaStatus == value)
            {
                return;
            }

            _mfaStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(MfaStatusChanged notification, CancellationToken cancellationToken)
    {
        // The status is assigned, and the returned task just wraps that value. The setter's
        // equality check stops duplicate notices.
        return Task.FromResult(MfaStatus = notification.MfaStatus);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await _mfaService.RefreshMfaStatus();
        await base.OnActivateAsync(cancellationToken);
    }

    private async Task OnMfaToggle(CancellationToken cancellationToken = default)
    {
        // The click event is fire-and-forget and is sent before the URL lookup, so it is sent even
        // when no URL comes back.
        _eventFacade.PublishAndForget(
            new MFAToggleClicked(),
            cancellationToken);
        var mfaUrl = await _mfaService.GetMfaUrlOrDefault();
        // When there is no URL, no browser opens and nothing is shown to the user.
        if (mfaUrl is not null)
        {
            await _browser.Open(mfaUrl);
        }
    }
}
