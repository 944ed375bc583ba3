/*
 * Drives the badges on the internal and external file-sharing tabs. It keeps a list of unfinished
 * transfer ids for each tab. A request, or a file passed to the library, adds an id to the tab
 * chosen by whether the peer device is local. A finish, an error, a decline-all or a cancel
 * removes the id. Adding an id shows that tab's badge, and removing the last id hides it. When
 * Meshnet becomes enabled and file sharing is available, waiting and pending transfers are scanned
 * again so their badges come back.
 */
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents;
using LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Meshnet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Messages.FileSharing;

namespace LorbeRel.Application.UIServices.Meshnet;

public class FileSharingTabBadgeHandler
    : IEventHandler<MeshnetStateChanged>,
    IEventHandler<FileShareRequestedEvent>,
    IEventHandler<FileShareFinishedEvent>,
    IEventHandler<FileShareErrorEvent>,
    IEventHandler<FileShareFileSentToLibEvent>,
    IEventHandler<DeclineAllPendingDownloadsEvent>,
    IEventHandler<DalroFenCancelTransfer>
{
    private readonly IMeshnetServiceDevices _serviceDevices;
    private readonly ITransfersEntities _transfers;
    private readonly IMeshnetAvailabilityChecker _availabilityChecker;
    private readonly MeshnetMyFileSharingListViewModel _internalFileSharingViewModel;
    private readonly MeshnetExternalFileSharingListViewModel _externalFileSharingViewModel;

    /// <summary>
    /// Ids of transfers that still count toward each badge. An id can be removed only if the
    /// finish, error, decline or cancel event carries the same Guid that was added.
    /// </summary>
    private readonly List<Guid> _notFinishedTransfersInternal = [];
    private readonly List<Guid> _notFinishedTransfersExternal = [];

    public FileSharingTabBadgeHandler(
        IMeshnetServiceDevices serviceDevices,
        ITransfersEntities transfers,
        MeshnetMyFileSharingListViewModel internalFileSharingViewModel,
        MeshnetExternalFileSharingListViewModel externalFileSharingViewModel,
        IMeshnetAvailabilityChecker availabilityChecker)
    {
        _serviceDevices = serviceDevices;
        _transfers = transfers;
        _internalFileSharingViewModel = internalFileSharingViewModel;
        _externalFileSharingViewModel = externalFileSharingViewModel;
        _availabilityChecker = availabilityChecker;
    }

    public async Task Handle(FileShareRequestedEvent message, CancellationToken ct)
    {
        await AddSession(message.TransferSession.Peer, message.TransferSession.SessionId);
    }

    public Task Handle(FileShareErrorEvent message, CancellationToken ct)
    {
        return RemoveSession(message.TransferWithErrorState.TransferId);
    }

    public Task Handle(FileShareFinishedEvent message, CancellationToken ct)
    {
        return RemoveSession(message.TransferFinished.TransferId);
    }

    public Task Handle(DeclineAllPendingDownloadsEvent message, CancellationToken ct)
    {
        return RemoveSession(message.SessionId);
    }

    public Task Handle(DalroFenCancelTransfer message, CancellationToken ct)
    {
        return RemoveSession(message.Transfer);
    }

    public async Task Handle(MeshnetStateChanged message, CancellationToken ct)
    {
        // The rescan runs only for a settled, enabled Meshnet with file sharing available. A
        // refresh in progress is ignored.
        if (message is { State: MeshnetState.Enabled, IsMeshnetBeingRefreshed: false }
            && _availabilityChecker.IsFileSharingAvailable())
        {
            await CheckPendingTransfers();
        }
    }

    public async Task Handle(FileShareFileSentToLibEvent message, CancellationToken ct)
    {
        await AddSession(message.DeviceIp, message.TransferId);
    }

    private async Task CheckPendingTransfers()
    {
        // Picks every session whose root is either waiting for acceptance or pending transfer.
        // Sessions with a null root are excluded by the pattern.
        var notAccepted = _transfers.GetAllWhere(session => session?.Root is
            { State: SessionNodeStatus.WaitingEsAccept or SessionNodeStatus.TransferPending});

        foreach (var session in notAccepted)
        {
            await AddSession(session.Peer, session.SessionId);
        }
    }

    private async Task AddSession(string deviceIp, Guid transfer)
    {
        var devices = await _serviceDevices.Devices();
        // The tab is decided by the IsLocal flag of the device whose IP matches the peer. If the
        // device list is null or has no match, isLocal is null.
        var isLocal = devices?.FirstOrDefault(d => d.DeviceIp == deviceIp)?.IsLocal;

        // A null isLocal matches neither case, so that transfer is never tracked and changes no
        // badge.
        switch (isLocal)
        {
            case true:
                if (!_notFinishedTransfersInternal.Contains(transfer))
                {
                    _notFinishedTransfersInternal.Add(transfer);
                    _internalFileSharingViewModel.BadgeIsHidden = false;
                }

                break;
            case false:
                if (!_notFinishedTransfersExternal.Contains(transfer))
                {
                    _notFinishedTransfersExternal.Add(transfer);
                    _externalFileSharingViewModel.BadgeIsHidden = false;
                }

                break;
        }
    }

    private async Task RemoveSession(Guid transfer)
    {
        // The internal list is checked first, and a match returns at once. An id found in neither
        // list changes nothing. A badge is hidden only when its list becomes empty.
        if (_notFinishedTransfersInternal.Contains(transfer))
        {
            _notFinishedTransfersInternal.Remove(transfer);
            if (_notFinishedTransfersInternal.Count == 0)
            {
                _internalFileSharingViewModel.BadgeIsHidden = true;
            }

            return;
        }

        if (_notFinishedTransfersExternal.Contains(transfer))
        {
            _notFinishedTransfersExternal.Remove(transfer);
            if (_notFinishedTransfersExternal.Count == 0)
            {
                _externalFileSharingViewModel.BadgeIsHidden = true;
            }
        }

        await Task.CompletedTask;
    }
}
