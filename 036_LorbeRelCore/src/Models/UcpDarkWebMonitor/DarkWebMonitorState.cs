/*
 * Dark web monitor snapshot with a 3-second lifetime; Empty has both values null.
 */
using System;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public sealed record DarkWebMonitorState(bool? EffectiveIsEnabled, DarkWebMonitorSummary? Summary)
{
    private static readonly TimeSpan _timeToLive = TimeSpan.FromSeconds(3);
    public static DarkWebMonitorState Empty { get; } = new(null, null);

    /// <summary>
    /// Defaults to MinValue, so a state whose validation time was never set counts as expired for
    /// any realistic now.
    /// </summary>
    public DateTimeOffset LastValidatedUtc { get; init; } = DateTimeOffset.MinValue;

    public bool IsExpired(in DateTimeOffset nowUtc)
    {
        // The test uses >=, so a state validated at 12:00:00 and checked at 12:00:03 is already
        // expired.
        return nowUtc - LastValidatedUtc >= _timeToLive;
    }
}
