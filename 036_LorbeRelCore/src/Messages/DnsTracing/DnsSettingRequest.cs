/*
 * In-process notification carrying an array of DNS requests. The constructor keeps the caller's
 * array reference rather than a copy.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.DnsTracing;

namespace LorbeRel.Core.Messages.DnsTracing;

public sealed class DnsSettingRequest : IBaseEvent, INotification
{
    public DnsSettingRequest(DnsRequest[] dnsRequests)
    {
        DnsRequest = dnsRequests;
    }

    public DnsRequest[] DnsRequest { get; }
}
