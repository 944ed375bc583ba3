/*
 * Keeps a short ranked list of meshnet devices for a file-sharing dashboard. The list is rebuilt
 * by Refresh whenever the source list changes, a file share is queued, or file sharing starts or
 * stops. Refresh ranks devices through GetRecentDevices, using the per-peer transfer times in
 * _recentTransfers, and edits this collection in place, padding with empty placeholders. While
 * sharing is stopped the list is empty.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Common;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Shared;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class FileSharingDashboardRecentDevices
    : ObservableRangeCollection<MeshnetDeviceModel>, IEventHandler<FileShareQueuedEvent>,
        IEventHandler<DalroFenStarted>, IEventHandler<DalroFenStopped>
{
    public int MinCount { get; init; } = 1;
    public int MaxCount { get; init; } = 2;

    /// <summary>
    /// Holds the latest outgoing transfer time for each peer key. GetRecentDevices looks these keys
    /// up by DeviceIp.
    /// </summary>
    private readonly ConcurrentDictionary<string, DateTime> _recentTransfers = [];

    /// <summary>
    /// Taken for writing around all of Refresh, so concurrent refreshes never interleave their
    /// edits.
    /// </summary>
    protected readonly ReaderWriterLockSlim SourceItemsLocker = new();

    private readonly MeshnetDeviceModelList _source;
    private readonly ITransfersEntities _transfers;

    private bool _isFileSharingStarted;

    public FileSharingDashboardRecentDevices(MeshnetDeviceModelList source, ITransfersEntities transfers)
    {
        _source = source;
        _transfers = transfers;
        source.CollectionItemsChanged += (_, _) => Refresh();
        // Clears the list at first, because _isFileSharingStarted is still false.
        Refresh();
    }

    public Task Handle(FileShareQueuedEvent notification, CancellationToken cancellationToken)
    {
        _recentTransfers.AddOrUpdate(notification.Session.Peer,
            _ => notification.Session.CreatedTime,
            (_, _) => notification.Session.CreatedTime);
        Refresh();
        return Task.CompletedTask;
    }

    public Task Handle(DalroFenStarted notification, CancellationToken cancellationToken)
    {
        // Seeds the map from stored outgoing transfers. Sorting newest first before grouping makes
        // First() the latest time for each peer.
        var latestTransfers = _transfers.GetAllWhere(tr => tr.Direction == BrareVan.DalroFen.Entities.Sessions.InOut.Outgoing)
            .OrderByDescending(tr => tr.CreatedTime)
            .GroupBy(tr => tr.Peer)
            .ToDictionary(tr => tr.Key, tr => tr.First().CreatedTime);

        _recentTransfers.Clear();
        _recentTransfers.AddRange(latestTransfers);

        _isFileSharingStarted = true;
        Refresh();
        return Task.CompletedTask;
    }

    public Task Handle(DalroFenStopped notification, CancellationToken cancellationToken)
    {
        _isFileSharingStarted = false;
        Refresh();
        return Task.CompletedTask;
    }

    private void Refresh()
    {
        SourceItemsLocker.EnterWriteLock();
        try
        {
            if (!_isFileSharingStarted)
            {
                Clear();
                return;
            }

            IList<MeshnetDeviceModel> recentDevices = GetRecentDevices();
            // With the defaults, an empty ranking hides the list.
            if (recentDevices.Count < MinCount)
            {
                Clear();
                return;
            }

            // Slots past the ranking get empty placeholders. With MaxCount 2 and one ranked device
            // A, the list becomes [A, empty].
            for (int i = 0; i < MaxCount; i++)
            {
                var item = recentDevices.Count > i ? recentDevices[i] : MeshnetDeviceModel.Empty();
                // Placeholders are never searched for, so they are always inserted or assigned
                // rather than moved.
                var index = item.IsEmpty ? -1 : IndexOf(item);
                if (index < 0 && Count < MaxCount)
                {
                    Insert(i, item);
                }
                else if (index < 0)
                {
                    if (this[i] != item)
                    {
                        this[i] = item;
                    }
                }
                else if (index != i)
                {
                    // The device now in slot i is also further down. If the ranking wants it later
                    // than the incoming device's current spot, it is pushed there and slot i is
                    // checked again.
                    var j = recentDevices.IndexOf(this[i]);

                    if (j is not -1 && j > index)
                    {
                        Move(i, j);
                        --i;
                    }
                    else
                        Move(index, i);
                }
            }
        }
        finally
        {
            SourceItemsLocker.ExitWriteLock();
        }
    }

    /// <summary>
    /// Ranks sendable devices with a valid IP first, then by newest transfer, local devices, and
    /// display name. Only the first MaxCount are kept.
    /// </summary>
    private MeshnetDeviceModel[] GetRecentDevices()
        => _source
            .OrderByDescending(x => x.PeerAllowsSendFiles && x.HasValidIp())
            .ThenByDescending(x => x.HasValidIp() && _recentTransfers.TryGetValue(x.DeviceIp, out var lastUsed) ? lastUsed : DateTime.MinValue)
            .ThenByDescending(x => x.IsLocal)
            .ThenBy(x => x.DeviceDisplayName)
            .Take(MaxCount)
            .ToArray();
}
