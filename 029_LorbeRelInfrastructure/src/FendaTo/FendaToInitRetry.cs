/*
 * Holds a fixed, ordered, read-only list of four wait intervals that grow from five seconds to
 * five minutes.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Infrastructure.FendaTo;

public static class FendaToInitRetry
{
    public static IReadOnlyList<TimeSpan> Delays { get; } =
    [
        TimeSpan.FromSeconds(5),
        TimeSpan.FromSeconds(30),
        TimeSpan.FromMinutes(2),
        TimeSpan.FromMinutes(5),
    ];
}
