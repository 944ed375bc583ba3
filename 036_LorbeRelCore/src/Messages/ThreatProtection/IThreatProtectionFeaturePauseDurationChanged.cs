using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// A Threat Protection feature's remaining pause time, published on the UI thread while the pause
/// counts down.
/// </summary>
public interface IThreatProtectionFeaturePauseDurationChanged : IUiEvent
{
    TimeSpan Duration { get; set; }
}
