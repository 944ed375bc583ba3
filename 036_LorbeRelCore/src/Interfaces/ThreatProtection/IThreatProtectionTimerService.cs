using System;
using LorbeRel.Core.Messages.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    /// <summary>
    /// Counts a pause down and publishes the remaining time as T messages.
    /// </summary>
    public interface IThreatProtectionTimerService<T> where T : IThreatProtectionFeaturePauseDurationChanged, new()
    {
        void Start(TimeSpan duration);

        void Stop();
    }
}
