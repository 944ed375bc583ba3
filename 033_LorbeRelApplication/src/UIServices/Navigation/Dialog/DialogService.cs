/*
 * Modal calls go straight to the window manager, or first create the view model from a name.
 * Confirmation dialogs are built here, optionally given an analytics display name, and shown
 * through the custom dialog service. Popups are added to a locked list when shown and taken off
 * when their Deactivated event reports a close, so ClosePopups acts only on popups still open.
 * Closing copies the matching entries under the lock and awaits each close outside it, because
 * each close runs the handler that removes entries from the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.UIServices.Navigation.ViewModel;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// Shows view models through Caliburn's window manager as modal dialogs and popups, and builds the
/// confirmation message boxes. Open popups are tracked so they can be closed together.
/// </summary>
internal class DialogService : IDialogService
{
    private readonly IWindowManager _windowManager;
    private readonly CustomDialogService _customDialogService;
    private readonly IViewModelInstanceCreator _viewModelInstanceCreator;
    /// <summary>
    /// Accessed only inside lock(_popups); each view model appears in it at most once.
    /// </summary>
    private readonly List<Screen> _popups = [];

    public DialogService(
        IWindowManager windowManager,
        CustomDialogService customDialogService,
        IViewModelInstanceCreator viewModelInstanceCreator)
    {
        _windowManager = windowManager;
        _customDialogService = customDialogService;
        _viewModelInstanceCreator = viewModelInstanceCreator;
    }

    /// <summary>
    /// The dialog's nullable bool result is discarded here; ShowDialog is the overload that returns
    /// it.
    /// </summary>
    public Task ShowModal(Screen viewModel) => _windowManager.ShowDialogAsync(viewModel);

    public Task ShowModal(string viewModelName) => ShowModal(_viewModelInstanceCreator.CreateInstance(viewModelName));

    public Task<bool?> ShowDialog(Screen viewModel) => _windowManager.ShowDialogAsync(viewModel);

    public async Task ShowPopup(Screen viewModel)
    {
        lock (_popups)
        {
            // The Contains check keeps a single entry for a view model even when it is shown
            // again.
            if (!_popups.Contains(viewModel))
            {
                _popups.Add(viewModel);
            }
        }

        // Subscribed before the popup is shown, so a close that happens while it is displayed
        // still removes the entry.
        viewModel.Deactivated += OnPopupDeactivated;
        await _windowManager.ShowPopupAsync(viewModel);
    }

    public Task CloseAllPopups() => ClosePopups(_ => true);

    /// <summary>
    /// Matches popups that are instances of any given type, subclasses included. With no types
    /// passed, nothing closes.
    /// </summary>
    public Task ClosePopups(params Type[] viewModelTypes)
        => ClosePopups(popup => viewModelTypes.Any(type => type.IsInstanceOfType(popup)));

    public Task<ConfirmationDialogResult> ShowCustomConfirmationDialog(BaseMessageBoxViewModel messageBoxViewModel)
        => _customDialogService.Show(messageBoxViewModel);

    public Task<ConfirmationDialogResult> ShowConfirmationDialog(
        string title,
        string message,
        string yesButtonText,
        string noButtonText,
        string tertiaryButtonText = "",
        bool isLarge = false,
        string analyticsViewName = "",
        ConnectionSource? formReference = null)
    {
        var viewModel = new ConfirmationDialogViewModel(title, message, yesButtonText, noButtonText, tertiaryButtonText, isLarge);
        NameView(viewModel, analyticsViewName);
        return _customDialogService.Show(viewModel);
    }

    public async Task<ConfirmationDialogWithCheckBoxResult> ShowConfirmationDialogWithCheckBox(DialogPropertiesWithCheckBox properties)
    {
        var viewModel = new ConfirmationDialogWithCheckBoxViewModel(properties);
        // The checkbox state is read after the dialog finishes and returned together with the
        // button result.
        NameView(viewModel, properties.AnalyticsName);
        var result = await _customDialogService.Show(viewModel);
        return new ConfirmationDialogWithCheckBoxResult(result, viewModel.CheckboxChecked);
    }

    /// <summary>
    /// An empty name leaves the view unnamed.
    /// </summary>
    private static void NameView(Screen viewModel, string analyticsViewName)
    {
        if (!string.IsNullOrEmpty(analyticsViewName))
        {
            viewModel.DisplayName = analyticsViewName;
        }
    }

    private async Task ClosePopups(Func<Screen, bool> predicate)
    {
        List<Screen> popups;
        lock (_popups)
        {
            // Snapshot taken under the lock. Closing a popup runs OnPopupDeactivated, which
            // removes it from _popups, so enumerating the live list would fail once it changed.
            popups = _popups.Where(predicate).ToList();
        }

        foreach (var popup in popups)
        {
            // Closed one at a time in list order. Caliburn lets a screen refuse TryCloseAsync; a
            // popup that refuses stays tracked.
            await popup.TryCloseAsync();
        }
    }

    private Task OnPopupDeactivated(object? sender, DeactivationEventArgs e)
    {
        // Only a real close removes the entry; a deactivation that keeps the screen alive leaves
        // it tracked and subscribed.
        if (e.WasClosed && sender is Screen screen)
        {
            // Unsubscribes so the closed screen no longer holds a handler that points back into
            // this service.
            screen.Deactivated -= OnPopupDeactivated;
            lock (_popups)
            {
                _popups.Remove(screen);
            }
        }

        return Task.CompletedTask;
    }
}
