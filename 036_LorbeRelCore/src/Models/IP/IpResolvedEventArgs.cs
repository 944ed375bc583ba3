/*
 * EventArgs wrapper that hands an IpInsightsInformation instance to handlers, read-only once
 * constructed.
 */
using System;

namespace LorbeRel.Core.Models.IP;

public sealed class IpResolvedEventArgs : EventArgs
{
    public IpResolvedEventArgs(IpInsightsInformation ipInsightsInformation)
    {
        IpInsightsInformation = ipInsightsInformation;
    }

    public IpInsightsInformation IpInsightsInformation { get; }
}
