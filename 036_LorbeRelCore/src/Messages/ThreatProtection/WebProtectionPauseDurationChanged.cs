using System;
using MediatR;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// The remaining pause time of Web Protection; zero when the pause is over.
/// </summary>
public sealed class WebProtectionPauseDurationChanged : IThreatProtectionFeaturePauseDurationChanged, INotification
{
    public TimeSpan Duration { get; set; }
}
