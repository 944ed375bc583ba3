/*
 * Decides from stored last-run times whether a job's period has passed, and stamps the current
 * local time after a run. Every call reads the whole dictionary from storage. RefreshTime writes
 * the whole dictionary back.
 */
using Microsoft.Extensions.Logging;

namespace LorbeRel.Core.PeriodicTasks;

public class PeriodicTasksTimeManager
{
    private readonly ITimesStorage _storage;
    private readonly ILogger<PeriodicTasksTimeManager> _logger;

    public PeriodicTasksTimeManager(ITimesStorage storage, ILogger<PeriodicTasksTimeManager> logger)
    {
        _storage = storage;
        _logger = logger;
    }
    
    public bool TimePassed(in Guid timeId, in TimeSpan period)
    {
        var times = _storage.GetPeriodicTasksTimes();
        // A job with no recorded time may run at once.
        if (!times.TryGetValue(timeId, out var lastTime))
        {
            _logger.LogDebug("Time manager returning {TimeId} can be executed [not contains]. Job interval: {TotalMinutes}",
                timeId, period.TotalMinutes);
            
            return true;
        }
        var countDueDate = lastTime.Add(period);
        // Uses strictly later than the due time. For example, last run 10:00 with a 30-minute
        // period gives a due time of 10:30, so at exactly 10:30 the answer is false. Local time is
        // used, so clock changes shift the result.
        var canBeExecuted = countDueDate < DateTime.Now;

        _logger.LogDebug("Time manager returning {TimeId} can be executed {CanBeExecuted}. Job interval: {TotalMinutes} Last time: {LastTime} Trigger time: {DueDate} Now: {Now}",
            timeId, canBeExecuted, period.TotalMinutes, lastTime, countDueDate, DateTime.Now);
            
        return canBeExecuted;
    }

    public void RefreshTime(in Guid timeId)
    {
        var times = _storage.GetPeriodicTasksTimes();
        // Removing first avoids Dictionary.Add throwing on an existing key. Together the two steps
        // overwrite the entry.
        if (times.ContainsKey(timeId))
        {
            _logger.LogDebug("Removing persisted task {TimeId}", timeId);
            times.Remove(timeId);
        }
        _logger.LogDebug("Adding persisted task {TimeId}", timeId);
        times.Add(timeId, DateTime.Now);
        // The full dictionary is saved on every refresh.
        _storage.SetPeriodicTasksTimes(times);
    }
}
