using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Discovery.PubSub;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.Settings;

/// <summary>
/// Class <see cref="SettingsSave"/> stores and manage all field of <see cref="Settings"/>
/// In service side, these fields just only store settings with no logic to affect (if it any)
/// If you want to add new setting, please also consider adding this setting <see cref="ISettingsManager"/>
/// </summary>
public class SettingsSave : ISettingsSave
{
    private readonly IKeyValueAccessor _keyValueAccessor;
    private readonly ILogger<SettingsSave> _log;
    private readonly AsyncLock _lock = new AsyncLock();

    /// <summary>
    /// Initializes a new instance <see cref="SettingsSave"/> class.
    /// </summary>
    /// <param name="subscriber">The subscriber instance</param>
    /// <param name="keyValueAccessor">The key value accessor instance.</param>
    /// <param name="log">The log instance.</param>
    public SettingsSave(
        ISubscriber subscriber,
        IKeyValueAccessor keyValueAccessor,
        ILogger<SettingsSave> log)
    {
        _keyValueAccessor = keyValueAccessor;
        _log = log;

        // From here on, every published SettingsChanged message is written through Update, so the
        // subscription is live before the constructor returns.
        subscriber.Subscribe<SettingsChanged>(OnSettingsChanged);
    }

    private async Task OnSettingsChanged(SettingsChanged settingsChange)
    {
        // Goes through Update so that message-driven writes take the same lock as direct calls.
        await Update(settingsChange.UserName, settingsChange.Key, settingsChange.Value);
    }

    /// <summary>
    /// Updates or inserts a feature by name.
    /// </summary>
    /// <param name="userName">Name of the user.</param>
    /// <param name="key">The key or variable name of the setting to be written</param>
    /// <param name="value">A new value to write linked to the key or variable name</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task Update(string userName, string key, string value)
    {
        // One update at a time, so concurrent setting changes reach the key-value store in
        // sequence rather than interleaving.
        using var _ = await _lock.LockAsync();
        _log.LogDebug("Writing settings for {userName}/{key}", userName, key);
        // A false result is only logged; the caller gets no error and the change is not retried.
        var updated = await _keyValueAccessor.UpdateKeyValue(userName, key, value);
        if (!updated)
        {
            _log.LogError("Cannot add/update to DB: {key}->{value}", key, value);
        }
    }
}
