/*
 * Shows a confirmation dialog about an update outcome and reports both the showing and the user's
 * answer as events. ShowDialog first has CreateDialogContent store a view model in a field for the
 * given update info type, then reads that field, so the two steps must run in that order. The view
 * model carries the texts and the event type that names the action. That name is sent along with
 * the dialog result once the user answers. A type that yields no view model is logged as an error,
 * and nothing is shown.
 */
using UpdateInfoType = LorbeRel.Application.ViewModels.Settings.Update.UpdateInfoType;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.Services.Notifications;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using IDialogService = LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService;

namespace LorbeRel.Application.UIServices.Update;

public class UpdateInfoDialogManager : IUpdateInfoDialogManager
{
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<UpdateInfoDialogManager> _logger;
    /// <summary>
    /// Overwritten on every ShowDialog call; it is null after a NoInfo call.
    /// </summary>
    private ConfirmationDialogViewModel? _confirmationDialogViewModel;

    public UpdateInfoDialogManager(
        IDialogService dialogService,
        IEventFacade eventFacade,
        ILogger<UpdateInfoDialogManager> logger)
    {
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task ShowDialog(UpdateInfoType type)
    {
        CreateDialogContent(type);
        // NoInfo produces a null view model, so it lands here and is logged as an error report
        // instead of showing a dialog.
        if (_confirmationDialogViewModel?.Action == null)
        {
            _logger.LogErrorReport(new NullReferenceException("Update info dialog has no action."), "Update info has no action");
            return;
        }

        // The analytics event is passed to SafeIgnore with the logger rather than awaited, and it
        // is published before the dialog opens.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Tray, "update_now", "settings_window")).SafeIgnore(_logger);
        var confirmationDialogResult = await _dialogService.ShowCustomConfirmationDialog(_confirmationDialogViewModel);
        // The click message pairs the action type's name, e.g. "AppRestartClicked" for an
        // installed update, with whatever result the dialog service returned.
        _eventFacade
            .Publish(
                new UpdateInfoDialogClicked(_confirmationDialogViewModel.Action.Name, confirmationDialogResult))
            .SafeIgnore(_logger);
    }

    private void CreateDialogContent(UpdateInfoType type)
    {
        // Three reboot variants share one dialog. Any value not listed throws
        // ArgumentOutOfRangeException before any event is published.
        _confirmationDialogViewModel = type switch
        {
            UpdateInfoType.NoInfo => null,
            UpdateInfoType.UpdateInstalled => CreateDialogContentForUpdateInstalled(),
            UpdateInfoType.SystemRebootRequired or UpdateInfoType.SystemRebootRequiredByUpdater
                or UpdateInfoType.SystemRebootRequiredByUpdaterNoForce => CreateDialogContentForSystemRebootRequired(),
            UpdateInfoType.AppShutdownRequested => CreateDialogContentForAppShutdownRequested(),
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
        };
    }
    
    private ConfirmationDialogViewModel CreateDialogContentForUpdateInstalled()
    {
        return new ConfirmationDialogViewModel(
            TranslationKeys.UpdateInfoDialog.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledDescription.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledAcceptButton.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledCancelButton.GetEnumValue(),
            "",
            true,
            typeof(AppRestartClicked));
    }

    private ConfirmationDialogViewModel CreateDialogContentForSystemRebootRequired()
    {
        return new ConfirmationDialogViewModel(
            TranslationKeys.UpdateInfoDialogSystemRebootRequiredTitle.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogSystemRebootRequiredDescription.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledAcceptButton.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledCancelButton.GetEnumValue(),
            "",
            true,
            typeof(SystemRestartClicked));
    }

    /// <summary>
    /// Uses the same title, description and buttons as the installed-update dialog, and differs
    /// only in the action type. Listeners can therefore tell the two apart only by the reported
    /// name.
    /// </summary>
    private ConfirmationDialogViewModel CreateDialogContentForAppShutdownRequested()
    {
        return new ConfirmationDialogViewModel(
            TranslationKeys.UpdateInfoDialog.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledDescription.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledAcceptButton.GetEnumValue(),
            TranslationKeys.UpdateInfoDialogUpdateInstalledCancelButton.GetEnumValue(),
            "",
            true,
            typeof(InteractiveUpdateRequested));
    }
}
