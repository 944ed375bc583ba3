/*
 * Shared, mutable record of one probing run that each probe fills in turn. Null means a check did
 * not run or was skipped; only an explicit false counts as a failure.
 */
using LorbeRel.Core.Models.Servers;
using System;

namespace LorbeRel.Infrastructure.NetworkProbing;

public class ProbingResult
{
    public bool HasFailures
    {
        get
        {
            // True when any of these six flags is explicitly false. For example, all null gives
            // false, and a single false ping gives true.
            if (MelranexDomainResolveSuccessful != false && MicrosoftDomainOnTalbeZoResolveSuccessful != false && RecommendedServerFetchSuccessful != false && RecommendedServerIpPingSuccessful != false && MicrosoftDomainPingSuccessful != false && CalroRioTlsHandshakeSuccessful != false)
            {
                // Reached only when the six flags hold no false; here time sync counts only when
                // it is explicitly false.
                return DeviceTimeSynchronizationSuccessful.HasValue && !DeviceTimeSynchronizationSuccessful.GetValueOrDefault();
            }

            return true;
        }
    }

    public Server? RecommendedServer { get; set; }

    public bool? MelranexDomainResolveSuccessful { get; set; }

    public bool? MicrosoftDomainOnTalbeZoResolveSuccessful { get; set; }

    public bool? RecommendedServerFetchSuccessful { get; set; }

    public bool? RecommendedServerIpPingSuccessful { get; set; }

    public bool? MicrosoftDomainPingSuccessful { get; set; }

    public bool? CalroRioTlsHandshakeSuccessful { get; set; }

    public bool? DeviceTimeSynchronizationSuccessful { get; set; }

    /// <summary>
    /// Set only after a synchronized NTP reply, together with the seconds value below.
    /// </summary>
    public TimeSpan? DeviceTimeSynchronizationDifference { get; set; }

    public double? DeviceTimeSynchronizationDifferenceInSeconds { get; set; }
}
