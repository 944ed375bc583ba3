using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Common;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using Melranex.UI.Controls.Collections;
using CommonTransferGroup = LorbeRel.Application.ViewModels.FileSharing.Helpers.CommonTransferGroup;
using TransferGroupHelper = LorbeRel.Application.ViewModels.FileSharing.Helpers.TransferGroupHelper;
using LocalEvents = LorbeRel.Application.ViewModels.FileSharing.Events;

namespace LorbeRel.Application.ViewModels.FileSharing
{
    /// <summary>
    /// History tab: every transfer with every known device, newest first, with the date group each
    /// row falls in (pending incoming requests first, then today, this week, this month, by month,
    /// by year). Rows are rebuilt on activation and on every transfer change while the tab is active.
    /// </summary>
    public class FileSharingHistoryViewModel : Screen,
        IUiEventHandler<LocalEvents.FileShareRequestedEvent>,
        IUiEventHandler<LocalEvents.FileShareStartedEvent>,
        IUiEventHandler<LocalEvents.FileShareRemovedEvent>,
        IUiEventHandler<LocalEvents.FileShareFinishedEvent>,
        IUiEventHandler<FileShareHistoryCleared>
    {
        private readonly ITransfersEntities _transfers;
        private readonly MeshnetDeviceModelList _devices;
        private readonly TransferGroupHelper _groupHelper = new();

        public FileSharingHistoryViewModel(ITransfersEntities transfers, MeshnetDeviceModelList devices)
        {
            _transfers = transfers;
            _devices = devices;
        }

        /// <summary>
        /// The transfer rows, newest first.
        /// </summary>
        public ObservableRangeCollection<TransferableItemModel> Data { get; } = new();

        /// <summary>
        /// The date groups of the rows, in the order of their first row.
        /// </summary>
        public ObservableRangeCollection<CommonTransferGroup> Groups { get; } = new();

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            Refresh();
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            Data.Clear();
            Groups.Clear();
        }

        public Task Handle(LocalEvents.FileShareRequestedEvent notification, CancellationToken cancellationToken) => RefreshWhenActive();

        public Task Handle(LocalEvents.FileShareStartedEvent notification, CancellationToken cancellationToken) => RefreshWhenActive();

        public Task Handle(LocalEvents.FileShareRemovedEvent notification, CancellationToken cancellationToken) => RefreshWhenActive();

        public Task Handle(LocalEvents.FileShareFinishedEvent notification, CancellationToken cancellationToken) => RefreshWhenActive();

        public Task Handle(FileShareHistoryCleared notification, CancellationToken cancellationToken) => RefreshWhenActive();

        /// <summary>
        /// The group a row is shown under.
        /// </summary>
        public CommonTransferGroup GetGroup(TransferableItemModel item) => _groupHelper.ToDefaultGroup(item);

        private Task RefreshWhenActive()
        {
            if (IsActive)
            {
                Refresh();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Sessions whose peer is no longer among the devices have no device to show and are left out.
        /// </summary>
        private void Refresh()
        {
            _groupHelper.Today = DateTime.Today;
            _groupHelper.Reset();

            var rows = _transfers.GetAllSessions()
                .OrderByDescending(session => session.CreatedTime)
                .Select(session => (Session: session, Device: _devices.FirstWithIp(session.Peer)))
                .Where(x => x.Device is not null)
                .SelectMany(x => x.Session.ToTransfers(x.Device!))
                .ToArray();

            Data.Clear();
            Data.AddRange(rows);
            Groups.Clear();
            Groups.AddRange(rows.Select(GetGroup).Distinct().ToArray());
        }
    }
}
