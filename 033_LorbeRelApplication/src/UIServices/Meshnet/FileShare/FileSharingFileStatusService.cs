/*
 * Keeps the file-sharing page's status text in line with the number of incoming files the user has
 * not yet accepted. Each handled event recomputes the text from the transfer store and writes it
 * to the view model. Only the Meshnet state change can skip this step. A language change also
 * recomputes the text, so it shows up in the new language.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using System.Linq;

namespace LorbeRel.Application.UIServices.Meshnet.FileShare;

public class FileSharingFileStatusService :
    IEventHandler<MeshnetStateChanged>,
    IEventHandler<FileShareStartedEvent>,
    IEventHandler<FileShareErrorEvent>,
    IEventHandler<FileShareRequestedEvent>,
    IEventHandler<FileTransferChange>,
    IEventHandler<FileShareFinishedEvent>,
    IEventHandler<DeclineAllPendingDownloadsEvent>,
    IEventHandler<LocalizationLanguageChanged>
{
    private readonly ITransfersEntities _transfers;
    private readonly MeshnetFileSharingMainViewModel _fileSharingMainViewModel;

    public FileSharingFileStatusService(ITransfersEntities transfers, MeshnetFileSharingMainViewModel fileSharingMainViewModel)
    {
        _transfers = transfers;
        _fileSharingMainViewModel = fileSharingMainViewModel;
    }

    public Task Handle(MeshnetStateChanged message, CancellationToken cancellationToken)
    {
        // Skipped while Meshnet is refreshing or not enabled, so the status stays as it was during
        // those states.
        if (message.IsMeshnetBeingRefreshed || message.State is not LorbeRel.Core.Models.Meshnet.MeshnetState.Enabled)
        {
            return Task.CompletedTask;
        }
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    public Task Handle(FileShareStartedEvent message, CancellationToken cancellationToken)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    public Task Handle(FileShareRequestedEvent message, CancellationToken cancellationToken)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    public Task Handle(FileShareErrorEvent notification, CancellationToken cancellationToken)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }
    public Task Handle(FileTransferChange notification, CancellationToken cancellationToken)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    public Task Handle(DeclineAllPendingDownloadsEvent notification, CancellationToken ct)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }
    public Task Handle(FileShareFinishedEvent notification, CancellationToken cancellationToken)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    public Task Handle(LocalizationLanguageChanged notification, CancellationToken ct)
    {
        _fileSharingMainViewModel.Status = GetFileSharingStatusFormatted();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Counts files, not sessions, over all pending incoming sessions. For example, two pending
    /// sessions holding 3 and 2 files give 5, and the localized unaccepted-files text is formatted
    /// with 5.
    /// </summary>
    private string GetFileSharingStatusFormatted()
    {
        var count = _transfers
            .GetPendingSessionsByDirection(InOut.Incoming)
            .Sum(session => session.GetFiles().Count());

        // With no pending incoming files, the status becomes an empty string rather than a zero
        // count.
        return count > 0
            ? TranslationKeys.FileSharingUnacceptedFilesCount.GetValue(count)
            : string.Empty;
    }
}
