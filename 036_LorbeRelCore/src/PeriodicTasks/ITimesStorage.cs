/*
 * Loads and saves a map from periodic task id to a time, passing the whole dictionary in each
 * direction.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Core.PeriodicTasks;

public interface ITimesStorage
{
    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes();

    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times);
}
