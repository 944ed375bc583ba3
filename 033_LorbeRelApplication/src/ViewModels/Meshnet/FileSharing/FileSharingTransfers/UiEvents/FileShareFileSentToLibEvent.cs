/*
 * Immutable event holding a device IP, a transfer id and a StartSource value, all set once in the
 * constructor. The constructor's source argument becomes the StartSource property.
 */
using LorbeRel.Core.Interfaces.Messaging;
using System;
using BrareVan.DalroFen.Core.DalroFenEvents;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Models.Meshnet;
using Session = BrareVan.DalroFen.Entities.Sessions.Session;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.FileSharingTransfers.UiEvents
{
    public readonly struct FileShareFileSentToLibEvent : IUiEvent
    {
        public string DeviceIp { get; }
        public Guid TransferId { get; }
        public StartSource StartSource { get; }

        public FileShareFileSentToLibEvent(string deviceIp, Guid transferId, StartSource source)
        {
            DeviceIp = deviceIp;
            TransferId = transferId;
            StartSource = source;
        }
    }
}
