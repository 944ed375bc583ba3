/*
 * Shows the no-network login screen and waits until connectivity recovers, returning the recovery
 * waiter's result. While it waits, a troubleshooting modal is scheduled to appear after a
 * configured delay. However the wait ends, the pending modal is cancelled, its task awaited, and
 * any open modal closed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Application.UIServices.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Application.ViewModels.Login;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

public class LoginScreenNoNetHandler : IStartupViewHandler
{
    private readonly INavigator _navigator;
    private readonly INoNetRecoveryWaiter _noNetRecoveryWaiter;
    private readonly ILoginTroubleshootingModalPresenter _modalPresenter;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenNoNetHandler> _logger;

    public LoginScreenNoNetHandler(
        INavigator navigator,
        INoNetRecoveryWaiter noNetRecoveryWaiter,
        ILoginTroubleshootingModalPresenter modalPresenter,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        IDispatcher dispatcher,
        ILogger<LoginScreenNoNetHandler> logger)
    {
        _navigator = navigator;
        _noNetRecoveryWaiter = noNetRecoveryWaiter;
        _modalPresenter = modalPresenter;
        _featureConfig = featureConfig;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToNoNetLogin(ref cancellationToken));
        // The linked source lets the finally block cancel the modal delay on its own, while the
        // caller's token can still cancel it too.
        using var modalCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var showModalTask = ShowTroubleshootingModalAfterDelay(modalCts.Token);
        try
        {
            return await _noNetRecoveryWaiter.WaitForRecovery(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            // Order matters: cancel first so a pending delay ends, then await the show task so a
            // modal still being shown is fully up before the close check, otherwise IsModalOpen
            // could miss a modal that opens just after.
            await modalCts.CancelAsync().ConfigureAwait(false);
            await showModalTask.ConfigureAwait(false);
            await CloseTroubleshootingModal().ConfigureAwait(false);
        }
    }

    private Task ShowTroubleshootingModalAfterDelay(CancellationToken ct)
    {
        // Negative delays are clamped, for example -500 ms becomes 0 and the modal is shown at
        // once.
        var delay = TimeSpan.FromMilliseconds(Math.Max(0, _featureConfig.CurrentValue.NoNetRecoveryTsModalDelayInMs));
        return ShowTroubleshootingModal(delay, ct);
    }

    private async Task ShowTroubleshootingModal(TimeSpan delay, CancellationToken ct)
    {
        try
        {
            await Task.Delay(delay, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // A delay cancelled before it runs out means the wait has already ended, so no modal
            // is shown.
            return;
        }

        try
        {
            await _modalPresenter.ShowModalOrUpdateModal(LoginStatus.ConnectingNoNet).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Failures to show the modal are logged, not rethrown, so awaiting this task in the
            // finally block does not raise them.
            _logger.LogError("Failed to show the no-net troubleshooting modal: {Exception}", e);
        }
    }

    private Task CloseTroubleshootingModal()
    {
        // Closes only when a modal is open, so a cancelled or failed show needs no close.
        return _modalPresenter.IsModalOpen() ? _modalPresenter.CloseModal() : Task.CompletedTask;
    }
}
