/*
 * Prepares a shared add-apps view model, shows it as a modal and, for split tunneling, merges the
 * confirmed picks into the stored app list. The split tunneling path runs in this order: reset the
 * selection, set the source and headings, load the saved apps for display, await the modal, and
 * then write back only if the selection was confirmed. The kill switch path only tags the view
 * model's source. Both paths write to the same injected view model, so whatever one leaves on it
 * is visible to the next.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.Settings.AppSelect;
using LorbeRel.Application.ViewModels.Settings.VpnConnection;
using LorbeRel.Core.Errors;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.SplitTunneling;
using LorbeRel.Core.Models.SplitTunneling;

namespace LorbeRel.Application.UIServices.Settings;

public class AddAppsModalManager
{
    private readonly AddAppsModalViewModel _addAppsModalViewModel;
    private readonly IDialogService _dialogService;
    private readonly ISplitTunnelingManager _splitTunnelingManager;
    private readonly ILogger<AddAppsModalManager> _logger;

    public AddAppsModalManager(
        AddAppsModalViewModel addAppsModalViewModel,
        IDialogService dialogService,
        ISplitTunnelingManager splitTunnelingManager,
        ILogger<AddAppsModalManager> logger)
    {
        _addAppsModalViewModel = addAppsModalViewModel;
        _dialogService = dialogService;
        _splitTunnelingManager = splitTunnelingManager;
        _logger = logger;
    }

    public async Task ShowSplitTunnelingAddAppsModal(SplitTunnelingMode mode)
    {
        // Clears picks left over from an earlier opening, because the view model instance is
        // shared.
        _addAppsModalViewModel.ResetSelection();
        _addAppsModalViewModel.Source = AddAppsModalSource.SplitTunneling;
        _addAppsModalViewModel.HeadingKey = TranslationKeys.GeneralAddAppsToExclude;
        _addAppsModalViewModel.SubHeadingKey = mode == SplitTunnelingMode.Exclude
            ? TranslationKeys.ExcludedApplicationsDescription
            : TranslationKeys.ExcludedApplicationsNoApps;
        _addAppsModalViewModel.SavedApps = await _splitTunnelingManager.GetApps();

        await _dialogService.ShowModal(_addAppsModalViewModel);

        if (!_addAppsModalViewModel.IsSelectionConfirmed)
        {
            return;
        }

        // Reads the list again after the modal closes rather than reusing the copy handed to the
        // view model, then puts the new apps after the saved ones.
        var savedApps = await _splitTunnelingManager.GetApps();
        var addedApps = _addAppsModalViewModel.AddedApps.Select(app => app.ToAppInfo()).ToArray();

        try
        {
            await _splitTunnelingManager.SetApps([.. savedApps, .. addedApps]);
        }
        catch (LorbeRelCoreException ex)
        {
            // A core failure is logged and swallowed, so the caller's await still completes.
            // Exceptions of any other type still propagate.
            _logger.LogError(ex, "Failed to apply the added split tunneling apps to the service");
        }
    }

    public Task ShowKillSwitchAddAppsModal()
    {
        _addAppsModalViewModel.Source = AddAppsModalSource.AppKillSwitch;

        return Task.CompletedTask;
    }
}
