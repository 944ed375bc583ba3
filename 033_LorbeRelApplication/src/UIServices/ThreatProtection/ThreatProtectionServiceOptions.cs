/*
 * Plain settable retry, timeout and ping settings; ints default to zero and TimeSpans to
 * TimeSpan.Zero, with no validation.
 */
using System;

namespace LorbeRel.Application.UIServices.ThreatProtection;

public class ThreatProtectionServiceOptions
{
    public int RetryCount { get; set; }

    public int BaseRetryTimeoutSeconds { get; set; }

    public TimeSpan RetryTimeout { get; set; }

    public TimeSpan TotalTimeout { get; set; }

    public int SendGrpcChannelStatusTimeoutMs { get; set; }

    public TimeSpan PingTimeout { get; set; }
}
