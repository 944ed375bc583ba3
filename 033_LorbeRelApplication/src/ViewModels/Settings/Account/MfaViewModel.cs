/*
 * Shows the account's MFA status and opens the MFA management page in a browser on toggle. The
 * shown status changes only when a MfaStatusChanged notification is handled. Activation asks the
 * MFA service to refresh the status before finishing activation.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Services.Mfa;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings.Account;

public class MfaViewModel : Screen, IEventHandler<MfaStatusChanged>
{
    private const string MfaToggledUserJourneyEventName = "MFAToggleClicked";

    private readonly IBrowser _browser;
    private readonly IMfaService _mfaService;
    private readonly ILogger<MfaViewModel> _logger;
    private MultiFactorAuthenticationStatus _mfaStatus;

    public MfaViewModel(IBrowser browser,
        IMfaService mfaService,
        ICommandFactory commandFactory,
        ILogger<MfaViewModel> logger)
    {
        _browser = browser;
        _mfaService = mfaService;
        _logger = logger;
        ToggleMfaCommand = commandFactory.Create(nameof(ToggleMfaCommand), OnMfaToggle);
    }

    public IAsyncRelayCommand ToggleMfaCommand { get; }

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
            NotifyOfPropertyChange(nameof(MfaStatus));
        }
    }

    public Task Handle(MfaStatusChanged notification, CancellationToken cancellationToken)
    {
        // The assignment sets MfaStatus, which notifies only on change. It also yields the new
        // status as the completed task's result.
        return Task.FromResult(MfaStatus = notification.MfaStatus);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The refresh is awaited first, so base activation runs only after it has completed.
        await _mfaService.RefreshMfaStatus();
        await base.OnActivateAsync(cancellationToken);
    }

    private async Task OnMfaToggle(CancellationToken cancellationToken = default)
    {
        _logger.LogUserJourneyEvent(MfaToggledUserJourneyEventName);

        // When the service returns null, nothing opens, though the click has already been logged.
        var mfaManageUrl = await _mfaService.GetMfaUrlOrDefault();
        if (mfaManageUrl != null)
        {
            await _browser.Open(mfaManageUrl);
        }
    }
}
