#nullable enable
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Infrastructure.ServiceInfo;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public class ServiceVersionProvider : IServiceVersionProvider
{
    private readonly ILogger<ServiceVersionProvider> _logger;
    private readonly IServiceVersionInformationClient _versionInformationClient;

    public ServiceVersionProvider(
        IServiceVersionInformationClient versionInformationClient,
        ILogger<ServiceVersionProvider> logger)
    {
        _versionInformationClient = versionInformationClient;
        _logger = logger;
    }

    public async Task<Version> GetVersion() => await GetServiceVersion();

    private async Task<Version> GetServiceVersion()
    {
        try
        {
            return await _versionInformationClient.GetVersion();
        }
        catch (Exception)
        {
            _logger.LogError("Could not get service version");
            // This fallback equals the value that VersionExtensions.IsEmpty treats as empty, so
            // callers can detect a failed lookup with IsEmpty.
            return Version.Parse("0.0.0.0");
        }
    }
}
