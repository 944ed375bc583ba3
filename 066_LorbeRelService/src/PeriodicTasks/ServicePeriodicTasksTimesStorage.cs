/*
 * Stores periodic task times by forwarding each read and write of the Guid-to-DateTime map to the
 * injected settings manager, adding no caching or checks of its own.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Service.Settings;

namespace LorbeRel.Service.PeriodicTasks;

public class ServicePeriodicTasksTimesStorage : ITimesStorage
{
    private readonly ISettingsManager _settings;

    public ServicePeriodicTasksTimesStorage(ISettingsManager settings)
    {
        _settings = settings;
    }

    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes()
    {
        return _settings.GetPeriodicTasksTimes();
    }

    /// <summary>
    /// The dictionary is passed on as given, so any handling of null or empty input rests with the
    /// settings manager.
    /// </summary>
    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times)
    {
        _settings.SetPeriodicTasksTimes(times);
    }
}
