/*
 * Shows a single troubleshooting dialog on the UI dispatcher and closes it on request. A
 * lock-guarded open flag means repeated show calls only update the view model's status, and
 * ShowUntilClosed clears the flags when the dialog ends. A close-requested flag covers a close
 * that arrives before the dialog has activated: the Activated handler then closes it again.
 */
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.ViewModels.Login;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System;

namespace LorbeRel.Application.UIServices.Login;

public class LoginTroubleshootingModalPresenter : ILoginTroubleshootingModalPresenter
{
    private readonly IDialogService _dialogService;
    private readonly LoginTroubleshootingModalViewModel _viewModel;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginTroubleshootingModalPresenter> _logger;
    /// <summary>
    /// Both flags are changed only under _gate, and _closeRequested matters only while _isModalOpen
    /// is true.
    /// </summary>
    private bool _isModalOpen;
    private bool _closeRequested;
    private readonly object _gate = new();

    public LoginTroubleshootingModalPresenter(
        IDialogService dialogService,
        LoginTroubleshootingModalViewModel viewModel,
        IDispatcher dispatcher,
        ILogger<LoginTroubleshootingModalPresenter> logger)
    {
        _dialogService = dialogService;
        _viewModel = viewModel;
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public Task ShowModalOrUpdateModal(LoginStatus loginStatus)
    {
        return _dispatcher.InvokeAsync(() => ShowOrUpdate(loginStatus));
    }

    public Task CloseModal()
    {
        bool isOpen;
        lock (_gate)
        {
            isOpen = _isModalOpen;
            if (isOpen)
            {
                _closeRequested = true;
            }
        }

        // Closing a modal that is not open does nothing and sets no flag, so a later show starts
        // clean.
        if (!isOpen)
        {
            return Task.CompletedTask;
        }

        return _dispatcher.InvokeAsync(() => _viewModel.TryCloseAsync());
    }

    public bool IsModalOpen()
    {
        return _isModalOpen;
    }

    private void ShowOrUpdate(LoginStatus loginStatus)
    {
        // The status is set even when the modal is already open, so a Connecting modal can switch
        // to FailedToConnect in place.
        _viewModel.SetStatus(loginStatus);

        lock (_gate)
        {
            if (_isModalOpen)
            {
                return;
            }

            _isModalOpen = true;
            _closeRequested = false;
        }

        // Not awaited, so the dispatcher call returns while the dialog is still showing.
        ShowUntilClosed().SafeIgnore(_logger);
    }

    private async Task ShowUntilClosed()
    {
        _viewModel.Activated += OnModalActivated;
        try
        {
            await _dialogService.ShowModal(_viewModel);
        }
        finally
        {
            _viewModel.Activated -= OnModalActivated;
            lock (_gate)
            {
                // Resetting the flags in finally means the dialog can be shown again however the
                // previous one ended.
                _isModalOpen = false;
                _closeRequested = false;
            }
        }
    }

    private System.Threading.Tasks.Task OnModalActivated(object sender, Caliburn.Micro.ActivationEventArgs e)
    {
        try
        {
            bool closeRequested;
            lock (_gate)
            {
                closeRequested = _closeRequested;
            }

            if (closeRequested)
            {
                _viewModel.TryCloseAsync().SafeIgnore(_logger);
            }
        }
        catch
        {
            // The modal might already be closed
        }

        return System.Threading.Tasks.Task.CompletedTask;
    }
}
