/*
 * Wraps failures in setting Threat Protection Lite preferences and keeps the cause as the inner
 * exception.
 */
using System;

namespace LorbeRel.Application.Services.CyberSec;
public sealed class ThreatProtectionLiteAnalyticsPreferencesException : Exception
{
    public ThreatProtectionLiteAnalyticsPreferencesException(string message, Exception exception)
        : base(message, exception)
    {
    }
}
