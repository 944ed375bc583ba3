/*
 * Keeps the list of paths in the file-sharing drop area. Paths come from a file dialog, from
 * drag-and-drop, or from a MeshnetDropListAppend event, and every route ends in AddSelectedMaybe.
 * That method drops entries whose file or folder is gone, filters and validates the new paths, and
 * recomputes the total size. It then publishes a FileListChangedInDropAreaMessage with a copy of
 * the list. Clearing, whether by the user or by a ClearItemsInDropArea event, resets
 * SelectedItems, FilesSize and HasItems together. Sending files and opening the history only
 * publish messages keyed on the chosen device's IP.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Melranex.UI.Controls.Controls.Navigation;
using JetBrains.Annotations;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Melranex.UI.Controls.Collections;
using LorbeRel.Controls.Controls.DragAndDrop;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Shared;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing;

public class MeshnetFileSharingMainViewModel : Screen, IBreadcrumb,
    IUiEventHandler<MeshnetDropListAppend>,
    IUiEventHandler<ClearItemsInDropArea>
{
    private readonly IEventFacade _eventFacade;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly ILogger<MeshnetFileSharingMainViewModel> _logger;
    private IBreadcrumb? _parentCrumb;
    /// <summary>
    /// Sum of GetPathSize over every entry in SelectedItems, in bytes. It is recomputed after each
    /// accepted add and set to 0 on any clear.
    /// </summary>
    private long _filesSize;
    /// <summary>
    /// True only while AddSelectedMaybe updates the list and sums sizes.
    /// </summary>
    private bool _isScanning;
    private bool _hasItems;

    public MeshnetFileSharingTabContainerViewModel FileSharingTabContainerViewModel { get; }

    public MeshnetDeviceDetailsViewModel MeshnetDeviceDetailsViewModel { get; }

    private string _transferStatus = string.Empty;

    private string _targetPeer = string.Empty;

    /// <summary>
    /// Raw paths to files or directories. The ExceptWhere step in AddSelectedMaybe keeps exact
    /// duplicates out.
    /// </summary>
    public ObservableRangeCollection<string> SelectedItems { get; } = new();

    public MeshnetFileSharingMainViewModel(
        MeshnetFileSharingTabContainerViewModel fileSharingTabContainerViewModel,
        MeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel,
        IEventFacade eventFacade,
        IMessageBoxesHandler messageBoxesHandler,
        ILogger<MeshnetFileSharingMainViewModel> logger
    )
    {
        FileSharingTabContainerViewModel = fileSharingTabContainerViewModel;
        MeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
        _eventFacade = eventFacade;
        _messageBoxesHandler = messageBoxesHandler;
        _logger = logger;
    }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    public string Title
    {
        // The getter always returns the translated label, so the setter stores nothing. It only
        // raises a change notification when the given value differs from the current translation.
        get { return TranslationKeys.MeshnetSideMenuFileSharingTitle.GetValue(); }
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    public string Status
    {
        get => _transferStatus;
        set
        {
            if (string.Equals(_transferStatus, value, StringComparison.Ordinal))
            {
                return;
            }

            _transferStatus = value;
            NotifyOfPropertyChange();
        }
    }

    public string Peer
    {
        get => _targetPeer;
        set
        {
            if (string.Equals(_targetPeer, value, StringComparison.Ordinal))
            {
                return;
            }

            _targetPeer = value;
            NotifyOfPropertyChange();
        }
    }

    public long FilesSize
    {
        get => _filesSize;
        set
        {
            if (_filesSize == value)
            {
                return;
            }

            _filesSize = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsScanning
    {
        get => _isScanning;
        set
        {
            if (_isScanning == value)
            {
                return;
            }

            _isScanning = value;
            NotifyOfPropertyChange();
        }
    }

    [UsedImplicitly]
    public void OnShowSelectedItems()
    {
        _ = MessageBox.Show("show file selection tree");
    }

    public bool HasItems
    {
        get => _hasItems;
        set
        {
            if (_hasItems == value)
            {
                return;
            }

            _hasItems = value;
            NotifyOfPropertyChange();
        }
    }

    [UsedImplicitly]
    public void OnSelectItems()
    {
        // Published before the dialog opens, so the event is raised even when the user cancels.
        _eventFacade.Publish(new BrowseForFilesClicked()).SafeIgnore();
        // With DereferenceLinks off, picking a shortcut returns the shortcut file's own path
        // rather than its target.
        var fileDialog = new OpenFileDialog
        {
            Multiselect = true,
            DereferenceLinks = false
        };

        // ShowDialog returns a nullable bool, and both null and false mean the dialog was
        // cancelled.
        if (fileDialog.ShowDialog() != true)
        {
            return;
        }

        AddSelectedMaybe(fileDialog.FileNames);
    }

    private void AddSelectedMaybe(IEnumerable<string> paths)
    {
        // Collects entries whose file or directory no longer exists on disk. They are removed only
        // if the new batch is accepted below.
        var existingItems = SelectedItems
            .Where(p => !p.ExistsFileOrDir())
            .ToArray();
        
        var currentValidItems = SelectedItems.Except(existingItems).ToArray();
        var newValidItems = paths
            .ExceptWhere(currentValidItems, (a, b) => a == b)
            .WhereIsValid(LogError)
            .ToArray();

        // The limit check counts files already in the list plus the new batch. On failure nothing
        // changes, not even the pruning of missing entries.
        if (!newValidItems.IsValidCountAndDepth(currentValidItems.GetFileCount()))
        {
            ShowErrorPopup();
            return;
        }

        // If nothing new survives filtering, the method returns early and stale entries also stay
        // in the list.
        if (newValidItems.IsEmpty())
        {
            return;
        }

        IsScanning = true;
        this.SelectedItems.RemoveRange(existingItems);
        this.SelectedItems.AddRange(newValidItems);
        // Sizes are summed again for every entry, not only for the new ones.
        FilesSize = this.SelectedItems.Sum(DropFileUtilities.GetPathSize);
        IsScanning = false;
        HasItems = true;
        // The spread builds a new collection, so receivers get a snapshot that later edits to
        // SelectedItems do not change.
        _eventFacade.PublishOnUIThreadAsync(new FileListChangedInDropAreaMessage([.. SelectedItems]))
            .ConfigureAwait(false);
    }

    private void ShowErrorPopup()
    {
        _messageBoxesHandler.ShowOkDialog(
            TranslationKeys.MeshnetFileSharingMaxNumberOfFilesErrorPopupTitle.GetValue(),
            TranslationKeys.MeshnetFileSharingMaxNumberOfFilesErrorPopupDescription.GetValue(),
            TranslationKeys.GeneralOk.GetValue());
    }

    private void LogError(SendError error)
    {
        _logger.LogError(error.ToErrorMessage());
    }

    /// <summary>
    /// Only the Path of each object is used. Everything else goes through the same validation as
    /// dialog picks.
    /// </summary>
    public void AddToDropList(FileSystemObject[] fileInfos)
    {
        AddSelectedMaybe(fileInfos.Select(static i => i.Path));
    }

    [UsedImplicitly]
    public void OnClearItems()
    {
        // Unlike the ClearItemsInDropArea handler, this path publishes both the click event and
        // the changed-list message.
        _eventFacade.Publish(new ClearAddedFilesClicked()).SafeIgnore();
        SelectedItems.Clear();
        FilesSize = 0;
        HasItems = false;
        _eventFacade.PublishOnUIThreadAsync(new FileListChangedInDropAreaMessage([.. SelectedItems]))
            .ConfigureAwait(false);
    }

    [UsedImplicitly]
    public void OnItemsDropped(ItemsDroppedRoutedEventArgs args)
    {
        AddToDropList(args.FileSystemObjects);
    }

    public Task Handle(MeshnetDropListAppend dropListAppend, CancellationToken ct)
    {
        AddToDropList(dropListAppend.FileInfo.ToFileSystemObjects());
        return Task.CompletedTask;
    }

    [UsedImplicitly]
    public Task OpenFileShareHistory(MeshnetDeviceModel chosenItem)
    {
        _eventFacade.Publish(new TransferHistoryClicked()).SafeIgnore();
        // The dialog is identified by the device's IP, and its display name goes along for the
        // title.
        _eventFacade.PublishOnUIThreadAsync(new ShowFileSharingDialog(chosenItem.DeviceIp,
            chosenItem.DeviceDisplayName)).SafeIgnore();
        return Task.CompletedTask;
    }

    [UsedImplicitly]
    public async Task SendFiles(MeshnetDeviceModel chosenItem)
    {
        _eventFacade.Publish(new SendFilesClicked()).SafeIgnore();
        // Sends a snapshot of the current paths to the device's IP. SelectedItems is not cleared
        // here; it stays until a clear happens.
        await _eventFacade.PublishAsync(
            new SendFileMessage(
                chosenItem.DeviceIp,
                [.. SelectedItems],
                default,
                default,
                IsFolder: false
            )
        );
    }

    /// <summary>
    /// Resets the same state as OnClearItems but publishes no event or
    /// FileListChangedInDropAreaMessage.
    /// </summary>
    public Task Handle(ClearItemsInDropArea notification, CancellationToken ct)
    {
        SelectedItems.Clear();
        FilesSize = 0;
        HasItems = false;
        return Task.CompletedTask;
    }
}
