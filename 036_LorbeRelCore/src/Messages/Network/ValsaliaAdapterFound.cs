/*
 * Notification carrying the IP address of a found Valsalia adapter; the address is set once at
 * construction.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using System.Net;

namespace LorbeRel.Core.Messages.Network;

public sealed class ValsaliaAdapterFound : IBaseEvent, INotification
{
    public ValsaliaAdapterFound(IPAddress ipAddress)
    {
        IPAddress = ipAddress;
    }

    public IPAddress IPAddress { get; }
}
