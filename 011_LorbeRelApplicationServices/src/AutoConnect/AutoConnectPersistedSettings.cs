/*
 * Reads and writes the user's selected auto-connect types through the connection preference store,
 * and announces only the writes that succeed. A write logs the reason when Off is among the new
 * types and then hands the array to the store. If the store throws, the method logs a warning and
 * returns without any notification, so the previous selection stays in effect. After a successful
 * save it first raises the local AutoConnectSettingsChanged event and then publishes
 * SelectedAutoConnectTypesChanged on the in-process bus. Reads go straight to the store.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.AutoConnect;

public class AutoConnectPersistedSettings : IAutoConnectPersistedSettings
{
    private readonly IConnectionConfigFacade _connectionPreferences;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _logger;

    public AutoConnectPersistedSettings(
        IConnectionConfigFacade connectionPreferences,
        IEventFacade eventFacade,
        ILoggerFactory loggerFactory)
    {
        _connectionPreferences = connectionPreferences;
        _eventFacade = eventFacade;
        _logger = loggerFactory.CreateLogger<AutoConnectPersistedSettings>();
    }

    public event EventHandler? AutoConnectSettingsChanged;

    public async Task SetSelectedAutoConnectTypes(AutoConnectType[] autoConnectTypes, string reason)
    {
        if (autoConnectTypes.ContainsInArray(AutoConnectType.Off))
        {
            _logger.LogInformation(
                "AddNewValueToArray Turning off AutoConnect because: {reason}",
                reason);
        }

        try
        {
            await _connectionPreferences.SetSelectedAutoConnectTypes(autoConnectTypes);
        }
        catch (Exception)
        {
            _logger.LogWarning(
                "Auto-connect types were not saved, keeping the previous selection. Reason: {reason}",
                reason);
            return;
        }

        // Local subscribers are notified before the bus publish is awaited, and neither
        // notification carries the new values; listeners must read them back.
        AutoConnectSettingsChanged?.Invoke(this, EventArgs.Empty);

        await _eventFacade.PublishAsync(new SelectedAutoConnectTypesChanged(), CancellationToken.None);
    }

    public Task<AutoConnectType[]> GetSelectedAutoConnectTypes()
    {
        return _connectionPreferences.GetSelectedAutoConnectTypes();
    }
}
