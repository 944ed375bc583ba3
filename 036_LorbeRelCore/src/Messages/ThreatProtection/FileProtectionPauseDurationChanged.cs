using System;
using MediatR;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// The remaining pause time of File Protection; zero when the pause is over.
/// </summary>
public sealed class FileProtectionPauseDurationChanged : IThreatProtectionFeaturePauseDurationChanged, INotification
{
    public TimeSpan Duration { get; set; }
}
