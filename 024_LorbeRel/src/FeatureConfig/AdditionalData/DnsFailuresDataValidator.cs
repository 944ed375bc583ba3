/*
 * Filters incoming DNS requests and forwards the usable ones together as one DnsSettingRequest
 * through the in-process event facade, without waiting for it to be handled. The returned bool
 * tells the caller whether anything was published.
 */
using System.Linq;
using System.Threading;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.DnsTracing;
using LorbeRel.Core.Models.DnsTracing;
using LorbeRel.FeatureConfig.AdditionalData.Interfaces;

namespace LorbeRel.FeatureConfig.AdditionalData;

public class DnsFailuresDataValidator : IDnsProcessor
{
    private readonly IEventFacade _eventFacade;

    public DnsFailuresDataValidator(IEventFacade eventFacade)
    {
        this._eventFacade = eventFacade;
    }

    public bool ValidatesDnsEvents(DnsRequest[]? dnsEvents)
    {
        if (dnsEvents == null)
        {
            return false;
        }

        var canProcessEvents = CanProcessDnsEvents(dnsEvents);
        // Null input and a batch where every request was filtered out both return false, so an
        // empty message is never published.
        if (canProcessEvents.Length == 0)
        {
            return false;
        }

        _eventFacade.PublishAndForget(new DnsSettingRequest(canProcessEvents), default(CancellationToken));

        return true;
    }
    private static DnsRequest[] CanProcessDnsEvents(DnsRequest[] dnsEvents)
    {
        // A request is kept when either EventName or DnsProcessName has non-whitespace text; it is
        // dropped only when both are blank.
        return dnsEvents
            .Where(e => !string.IsNullOrWhiteSpace(e.EventName) || !string.IsNullOrWhiteSpace(e.DnsProcessName))
            .ToArray();
    }
}
