/*
 * Holds two TimeSpan settings, RetryTimeout and TotalTimeout, with no defaults set, so both are
 * zero until assigned.
 */
using System;

namespace LorbeRel.Application.Core.Services.ThreatProtection
{
    public class ThreatProtectionServiceOptions
    {
        public TimeSpan RetryTimeout { get; set; }
        public TimeSpan TotalTimeout { get; set; }
    }
}
