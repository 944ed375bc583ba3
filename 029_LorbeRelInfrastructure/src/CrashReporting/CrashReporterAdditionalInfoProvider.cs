using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.OS.Hardware;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Shared;
using Melranex.Logging;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// The app's mandatory crash report fields: its recent log lines and the machine's memory reading
/// (the app's counterpart of the service's ServiceCrashReporter).
/// </summary>
public class CrashReporterAdditionalInfoProvider : IMandatoryAdditionalInfoProvider
{
    private readonly IMemoryInfoRetriever _memoryInfoRetriever;

    public CrashReporterAdditionalInfoProvider(IMemoryInfoRetriever memoryInfoRetriever)
    {
        _memoryInfoRetriever = memoryInfoRetriever;
    }

    public Task<Dictionary<string, object>> GetAdditionalInfo()
    {
        var additionalInfo = new Dictionary<string, object>
        {
            { "App logs", LogProvider.GetAppLoggingCache().Join(Environment.NewLine) }
        };

        try
        {
            var memory = _memoryInfoRetriever.Get();
            additionalInfo.Add("RAM usage", $"{memory.AvailablePhysicalMB} MB available of {memory.TotalPhysicalMB} MB");
        }
        catch (Exception e)
        {
            // A failed reading must not keep the report from being sent.
            additionalInfo.Add("RAM usage", e.Message);
        }

        return Task.FromResult(additionalInfo);
    }
}
