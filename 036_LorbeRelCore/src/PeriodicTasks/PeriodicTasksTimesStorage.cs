/*
 * Keeps the job times inside app settings. Reads return an empty collection when none are stored,
 * and saves replace the stored collection with a new one built from the given dictionary.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.PeriodicTasks;

public class PeriodicTasksTimesStorage : ITimesStorage
{
    private readonly IAppSettingsManager _appSettingsManager;

    public PeriodicTasksTimesStorage(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes()
    {
        // The empty fallback is not stored until SetPeriodicTasksTimes is called.
        return _appSettingsManager.Get().PeriodicTasksTimes ?? new PeriodicTasksTimesCollection();
    }

    public void SetPeriodicTasksTimes(IDictionary<Guid, DateTime> times)
    {
        _appSettingsManager.Save(s => s.PeriodicTasksTimes = new PeriodicTasksTimesCollection(times));
    }
}
