/*
 * Builds the extra key-value data attached to crash reports from the service: its own cached log
 * lines, its RAM usage, and the app's logs and user journey events fetched over the IPC pipe.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using Melranex.Logging;

namespace LorbeRel.Service.Logging;

public class ServiceCrashReporter : IMandatoryAdditionalInfoProvider
{
    private readonly IProcessInformationService _processInformation;
    private readonly IPipeDiscovery _pipeDiscovery;

    public ServiceCrashReporter(IProcessInformationService processInformation,
        IPipeDiscovery pipeDiscovery)
    {
        _processInformation = processInformation;
        _pipeDiscovery = pipeDiscovery;
    }

    public async Task<Dictionary<string, object>> GetAdditionalInfo()
    {
        var caller = _pipeDiscovery.GetCaller<IAppLogGetterGrpc>();
        // The two app queries run one after the other, and string.Empty is the default value given
        // to InvokeFirstOrDefault for each of them.
        var appLogs = await caller.InvokeFirstOrDefault(c => c.GetAppLogs(), string.Empty);
        var appJourneyEvents = await caller.InvokeFirstOrDefault(c => c.GetAppUserJourneyEvents(), string.Empty);

        // The service's cached log lines are joined with the platform newline into one string
        // before they go into the report.
        return new Dictionary<string, object>
        {
            {"LogsFromService", LogProvider.GetAppLoggingCache().Join(Environment.NewLine)},
            {"RAM usage", await _processInformation.GetRamUsageWithCurrentProcess()},
            {"App logs", appLogs},
            {"App user journey", appJourneyEvents}
        };
    }
}
