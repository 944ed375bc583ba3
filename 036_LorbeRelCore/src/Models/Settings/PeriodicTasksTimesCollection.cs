using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// When each periodic task last ran, by task id; stored with the settings as XML.
/// </summary>
public class PeriodicTasksTimesCollection : XmlSerializableDictionary<Guid, DateTime>
{
    public PeriodicTasksTimesCollection()
    {
    }

    public PeriodicTasksTimesCollection(IDictionary<Guid, DateTime> times)
    {
        foreach (var time in times)
        {
            Add(time.Key, time.Value);
        }
    }
}
