/*
 * Enriches a crash report's additional-info dictionary with entries from several sources in order:
 * mandatory provider entries, then the exception's Data, then update channel, recent interactions,
 * process architecture and a connection flow dump. Each step only adds keys not already present.
 * Values already in the dictionary therefore win, and on a duplicate key an earlier step beats a
 * later one.
 */
namespace LorbeRel.Infrastructure.CrashReporting;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.Settings;

public class AdditionalInfoCollector(
    IErrorHandlerSettings errorHandlerSettings,
    IMandatoryAdditionalInfoProvider mandatoryInfoProvider,
    IRecentInteractionsProvider recentInteractionsProvider,
    IConnectionContextProvider connectionContextProvider) : IAdditionalInfoCollector
{
    private const string UpdateChannel = nameof(UpdateChannel);
    private const string RecentInteractions = "Recent interactions";
    private const string Architecture = nameof(Architecture);
    private const string ConnectionHistory = "Connection history";

    private readonly IErrorHandlerSettings _errorHandlerSettings = errorHandlerSettings;
    private readonly IMandatoryAdditionalInfoProvider _mandatoryInfoProvider = mandatoryInfoProvider;
    private readonly IRecentInteractionsProvider _recentInteractionsProvider = recentInteractionsProvider;
    private readonly IConnectionContextProvider _connectionContextProvider = connectionContextProvider;

    public async Task AddAdditionalData(Exception exceptionToSend, Dictionary<string, object>? additionalInfo)
    {
        // A null dictionary is replaced by a new one holding a marker entry, so the steps below
        // always have a target.
        additionalInfo ??= new Dictionary<string, object> { { "nullAdditionalInfo", "true" } };

        // Order sets precedence: if the mandatory provider or exception.Data already supplied a
        // key such as UpdateChannel, that value stays, because the TryAdd calls below skip
        // existing keys.
        await AddMandatoryInfo(additionalInfo).ConfigureAwait(false);
        AddExceptionData(exceptionToSend, additionalInfo);

        additionalInfo.TryAdd(UpdateChannel, _errorHandlerSettings.UpdateChannel ?? "Unknown update channel");
        additionalInfo.TryAdd(RecentInteractions, _recentInteractionsProvider.GetRecentInteractions());
        additionalInfo.TryAdd(Architecture, RuntimeInformation.ProcessArchitecture.ToString());
        additionalInfo.TryAdd(ConnectionHistory, await _connectionContextProvider.GetConnectionFlowDump().ConfigureAwait(false));
    }

    private async Task AddMandatoryInfo(Dictionary<string, object> additionalInfo)
    {
        var mandatoryAdditionalInfo = await _mandatoryInfoProvider.GetAdditionalInfo().ConfigureAwait(false);
        // Keys already present are filtered out, so values the caller passed in are never
        // overwritten.
        foreach (var kvp in mandatoryAdditionalInfo.Where(kvp => !additionalInfo.ContainsKey(kvp.Key)))
        {
            additionalInfo[kvp.Key] = kvp.Value;
        }
    }

    private static void AddExceptionData(Exception exception, Dictionary<string, object> additionalInfo)
    {
        foreach (var entry in exception.Data)
        {
            // Only entries with a string key are copied; entries with any other key type are
            // skipped.
            if (entry is not DictionaryEntry { Key: string key } dictionaryEntry)
            {
                continue;
            }

            if (!additionalInfo.ContainsKey(key))
            {
                // A null value is stored as an empty string, because the dictionary's value type
                // is non-nullable object.
                additionalInfo[key] = dictionaryEntry.Value ?? string.Empty;
            }
        }
    }
}
