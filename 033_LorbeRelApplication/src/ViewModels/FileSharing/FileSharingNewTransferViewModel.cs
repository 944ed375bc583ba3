/*
 * Backs the screen for starting a new file transfer to Meshnet devices. The constructor wraps the
 * injected device list in a grouped, sorted collection exposed as Data, and wires a drop command
 * and a language-change handler. Picking files, picking a folder and dropping files all end in
 * Send, which publishes a SendFileMessage with the chosen device's IP and an analytics event. The
 * two link methods log a user journey event and publish a message asking for an invite modal.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Collections;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.FileSharing.Helpers;
using LorbeRel.Application.ViewModels.FileSharing.Messages;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class FileSharingNewTransferViewModel
    : Caliburn.Micro.Screen,
        BrareVan.LorbeRel.Shell.Abstractions.Navigation.INavigatableSegment
{
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Supplies the group selector for Data and is reset on language change, so one instance must
    /// serve both.
    /// </summary>
    private readonly DeviceGroupHelper _deviceGroupHelper;
    private readonly ILogger<FileSharingNewTransferViewModel> _logger;
    public IAsyncRelayCommand FileDropCommand { get; }

    public NavigationSegment Segment { get; }

    public FileSharingNewTransferViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        MeshnetDeviceModelList devices,
        ILogger<FileSharingNewTransferViewModel> logger
    )
    {
        // The NavigationSegment constructor takes the span by ref, so the span is held in a local
        // rather than passed inline.
        var nameSpan = "NewTransfer".AsSpan();
        Segment = new NavigationSegment(ref nameSpan);
        _eventFacade = eventFacade;
        _logger = logger;
        _deviceGroupHelper = new();
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // Groups devices with the helper's ToDeviceGroup and orders groups by Key. Items sort on a
        // string of the negated online flag plus the display name: an online "Laptop" gives
        // "FalseLaptop" and an offline one "TrueLaptop", so in alphabetical order online devices
        // come first, then by name. Properties names the two properties that key is built from.
        Data = new GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel>(
            new()
            {
                Group = new()
                {
                    Selector = _deviceGroupHelper.ToDeviceGroup,
                    Sort = new SortDescription<DeviceGroup>
                    {
                        Selector = x => x!.Key,
                    },
                },
                Item = new()
                {
                    Sort = new SortDescription<MeshnetDeviceModel>
                    {
                        Properties = new() { nameof(MeshnetDeviceModel.IsOnline), nameof(MeshnetDeviceModel.DeviceDisplayName) },
                        Selector = x => $"{!x.IsOnline}{x.DeviceDisplayName}",
                    },
                },
            },
            new FileSharingDeviceCollection(devices)
        );

        // Item1 carries the dropped paths and Item2 the drop target, which is cast to
        // MeshnetDeviceModel and becomes null if it is anything else.
        FileDropCommand = commandFactory.Create<Tuple<string[], object?>>(
            nameof(FileDropCommand),
            (result, _) => DropFiles((result.Item2 as MeshnetDeviceModel)!, result.Item1)
        );
    }

    public GroupedObservableCollection<DeviceGroup, MeshnetDeviceModel> Data { get; }

    public async Task LinkPersonalDevice()
    {
        _logger.LogUserJourneyEvent(nameof(ShowMeshnetInviteLearnMoreModal));
        await _eventFacade.PublishAsync(new ShowMeshnetInviteLearnMoreModal());
    }

    public async Task LinkExternalDevice()
    {
        _logger.LogUserJourneyEvent(nameof(ShowMeshnetInviteModal));
        await _eventFacade.PublishAsync(new ShowMeshnetInviteModal());
    }

    public async Task SendFiles(MeshnetDeviceModel meshnetDevice)
    {
        _logger.LogUserJourneyEvent("FileTransfersSendFilesButtonClicked");
        // Multiselect lets several files go in one message; with DereferenceLinks off, a picked
        // shortcut is sent as the shortcut file itself, not its target.
        var dialog = new OpenFileDialog { Multiselect = true, DereferenceLinks = false };
        // ShowDialog returns a nullable bool; null counts as cancel and nothing is sent.
        if (dialog.ShowDialog() ?? false)
        {
            await Send(
                meshnetDevice.DeviceIp,
                dialog.FileNames,
                new AnalyticsEvent(UIAnalyticItemType.Button, "file_send_button", "user_in_app")
            );
        }
    }

    public async Task SendFolder(MeshnetDeviceModel meshnetDevice)
    {
        _logger.LogUserJourneyEvent("FileTransfersSendFolderButtonClicked");
        var dialog = new OpenFolderDialog();
        if (dialog.ShowDialog() ?? false)
        {
            // A confirmed dialog with an empty folder name sends nothing; otherwise the folder
            // goes as a one-element path array.
            if (!string.IsNullOrEmpty(dialog.FolderName))
            {
                await Send(
                    meshnetDevice.DeviceIp,
                    [dialog.FolderName],
                    new AnalyticsEvent(UIAnalyticItemType.Button, "folder_send_button", "user_in_app")
                );
            }
        }
    }

    public async Task DropFiles(MeshnetDeviceModel meshnetDevice, string[] files)
    {
        // Sends only when the extension counts at least one file; the whole dropped array is sent
        // unchanged.
        if (files.GetFileCount() > 0)
        {
            await Send(meshnetDevice.DeviceIp, files, new AnalyticsEvent(UIAnalyticItemType.Button, "file_send_button", "user_in_app"));
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        base.OnActivateAsync(cancellationToken);
        // The publish is handed to SafeIgnore with the logger instead of being awaited, so
        // activation completes at once.
        _eventFacade
            .PublishAsync(new AnalyticsEvent(UIAnalyticItemType.View, "start_new_transfer", "file_sharing_view"), cancellationToken)
            .SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    private async Task Send(string deviceIp, string[] paths, AnalyticsEvent analyticsEvent)
    {
        // Every send path ends here, and each message is tagged with the Application source type.
        await _eventFacade.PublishAsync(new SendFileMessage(deviceIp, paths, SendFileMessage.SourceType.Application, analyticsEvent));
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Data groups through the helper's ToDeviceGroup, so the helper is reset first and Data
        // refreshed after to regroup under the new language.
        _deviceGroupHelper.Reset();
        Data.Refresh();
    }
}
