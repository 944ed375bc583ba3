/*
 * Wraps a finished file-transfer notification for display by copying its device, file, state and
 * header values once in the constructor. Only the two header strings are backed by fields that
 * raise change notifications. Every other property is read-only and fixed from construction. The
 * open-location and review commands await the wrapped notification, so an exception it throws
 * propagates to the caller.
 */
using System.Threading.Tasks;
using LorbeRel.Application.ViewModels.InAppNotifications.Models;
using Caliburn.Micro;
using System;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.InAppNotifications.PreviewNotifications;

public class OldDalroFenInAppNotificationTransferFinishedPreviewViewModel : PropertyChangedBase
{
    private readonly DalroFenInAppNotificationFinished _dalroFenInAppNotification;
    private string _beginningOfNotificationHeader;
    private string _endingOfNotificationHeader;

    public OldDalroFenInAppNotificationTransferFinishedPreviewViewModel(DalroFenInAppNotificationFinished melranexNotification)
    {
        _dalroFenInAppNotification = melranexNotification;
        DeviceDisplayName = _dalroFenInAppNotification.DeviceDisplayName;

        // A null FileId is read as a transfer of several files.
        IsMultipleFiles = _dalroFenInAppNotification.FileId is null;
        Size = _dalroFenInAppNotification.Size;
        FileExtension = _dalroFenInAppNotification.FileExtension;
        DisplayFileName = _dalroFenInAppNotification.DisplayFileName;
        FullFileName = _dalroFenInAppNotification.FullFileName;
        NotificationState = _dalroFenInAppNotification.NotificationState;
        // These go through the setters, so a non-null header raises a change notification during
        // construction. A null header raises none, because the ordinal comparison with the
        // still-null field succeeds.
        BeginningOfNotificationHeader = _dalroFenInAppNotification.BeginningOfNotificationHeader;
        EndingOfNotificationHeader = _dalroFenInAppNotification.EndingOfNotificationHeader;
        IsNotificationShown = _dalroFenInAppNotification.IsNotificationShown;
    }

    public string FileExtension { get; }
    public string DisplayFileName { get; }

    public long Size { get; }

    public bool IsMultipleFiles { get; }

    public string FullFileName { get; }

    public DalroFenInAppNotificationState NotificationState { get; }

    public string BeginningOfNotificationHeader
    {
        get => _beginningOfNotificationHeader;
        set
        {
            // The comparison is ordinal, so it is case-sensitive and two nulls count as equal;
            // only a real change in the text notifies the view.
            if (string.Equals(_beginningOfNotificationHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _beginningOfNotificationHeader = value;
            NotifyOfPropertyChange(nameof(BeginningOfNotificationHeader));
        }
    }

    public string EndingOfNotificationHeader
    {
        get => _endingOfNotificationHeader;
        set
        {
            if (string.Equals(_endingOfNotificationHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _endingOfNotificationHeader = value;
            NotifyOfPropertyChange(nameof(EndingOfNotificationHeader));
        }
    }

    public bool IsNotificationShown { get; }

    public string DeviceDisplayName { get; }

    /// <summary>
    /// Completes at once without changing the wrapped notification's state.
    /// </summary>
    public Task ChangeStateToShown()
    {
        return Task.CompletedTask;
    }

    public async Task OpenFileLocation()
    {
        await _dalroFenInAppNotification.OpenFileLocation();
    }

    public async Task Review()
    {
        await _dalroFenInAppNotification.Review();
    }
}
