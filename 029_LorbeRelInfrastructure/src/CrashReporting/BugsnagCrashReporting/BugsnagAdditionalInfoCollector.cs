/*
 * Fills a crash report's extra-data dictionary in place. Mandatory info is merged first, then
 * string-keyed entries from the exception's Data. Each of these is added only when its key is
 * absent, so caller values win over mandatory info, and mandatory info wins over exception data.
 * Four fixed entries follow last: update channel, recent interactions, process architecture and
 * connection history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

public class BugsnagAdditionalInfoCollector(
    IErrorHandlerSettings errorHandlerSettings,
        IMandatoryAdditionalInfoProvider mandatoryInfoProvider,
        IRecentInteractionsProvider recentInteractionsProvider,
        IConnectionContextProvider connectionContextProvider)
    : IBugsnagAdditionalInfoCollector
{
    private const string UpdateChannel = "UpdateChannel";
    private const string RecentInteractions = "Recent interactions";
    private const string Architecture = "Architecture";
    private const string ConnectionHistory = "Connection history";

    public async Task AddAdditionalData(Exception exceptionToSend,
        Dictionary<string, object> additionalInfo)
    {
        // With a null argument, a fresh local dictionary marked "nullAdditionalInfo" is filled
        // instead, so the caller never sees the collected data.
        additionalInfo ??= new Dictionary<string, object> { { "nullAdditionalInfo", "true" } };

        await AddMandatoryInfo(additionalInfo).ConfigureAwait(false);
        AddExceptionData(exceptionToSend, additionalInfo);

        // These four use Add rather than the indexer, so Add throws ArgumentException if the
        // dictionary already holds one of these keys.
        additionalInfo.Add(UpdateChannel, errorHandlerSettings.UpdateChannel ?? "Unknown update channel");
        additionalInfo.Add(RecentInteractions, recentInteractionsProvider.GetRecentInteractions());
        additionalInfo.Add(Architecture, RuntimeInformation.ProcessArchitecture.ToString());
        additionalInfo.Add(ConnectionHistory, await connectionContextProvider.GetConnectionFlowDump().ConfigureAwait(false));
    }

    private async Task AddMandatoryInfo(Dictionary<string, object> additionalInfo)
    {
        var mandatoryInfo = await mandatoryInfoProvider.GetAdditionalInfo().ConfigureAwait(false);
        // The filter checks keys present before the merge; for example, a caller-set key keeps its
        // value and the mandatory value is dropped.
        foreach (var info in mandatoryInfo.Where(kvp => !additionalInfo.ContainsKey(kvp.Key)))
        {
            additionalInfo[info.Key] = info.Value;
        }
    }

    private static void AddExceptionData(Exception exception, Dictionary<string, object> additionalInfo)
    {
        foreach (DictionaryEntry entry in exception.Data)
        {
            // Entries with non-string keys are skipped, and null values are stored as empty
            // strings.
            if (entry.Key is string key
                && !additionalInfo.ContainsKey(key))
            {
                additionalInfo[key] = entry.Value ?? string.Empty;
            }
        }
    }
}
