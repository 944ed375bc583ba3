/*
 * Caps the number of periods, with null meaning no cap, and maps a one-based period number to its
 * interval.
 */
namespace LorbeRel.Core.PeriodicTasks;

public record PeriodicTaskPolicy(int? MaxPeriodsCount, Func<int, TimeSpan> IntervalProvider);
