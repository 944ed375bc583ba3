/*
 * Declares the check that takes a possibly null DNS request batch and reports whether it was
 * accepted.
 */
using LorbeRel.Core.Models.DnsTracing;

namespace LorbeRel.FeatureConfig.AdditionalData.Interfaces;

public interface IDnsProcessor
{
    bool ValidatesDnsEvents(DnsRequest[]? dnsEvents);
}
